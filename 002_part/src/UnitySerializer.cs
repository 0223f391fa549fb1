using System.IO;
using System.Text;

/// <summary>
/// Plain binary writer/reader for the prefs blob. Built empty it writes; built from bytes it reads
/// them back in the same order. Little-endian; strings as UTF-8 and byte arrays with a length
/// prefix, where -1 stands for null.
/// </summary>
public class UnitySerializer
{
	private readonly MemoryStream m_Stream;
	private readonly BinaryWriter m_Writer;
	private readonly BinaryReader m_Reader;

	public UnitySerializer()
	{
		m_Stream = new MemoryStream();
		m_Writer = new BinaryWriter( m_Stream, Encoding.UTF8 );
	}

	public UnitySerializer( byte[] a_Bytes )
	{
		m_Stream = new MemoryStream( a_Bytes ?? new byte[0], false );
		m_Reader = new BinaryReader( m_Stream, Encoding.UTF8 );
	}

	/// <summary>
	/// The bytes written so far, or the bytes being read.
	/// </summary>
	public byte[] ByteArray
	{
		get { return m_Stream.ToArray(); }
	}

	public void Serialize( int a_Value )
	{
		m_Writer.Write( a_Value );
	}

	public void Serialize( float a_Value )
	{
		m_Writer.Write( a_Value );
	}

	public void Serialize( string a_Value )
	{
		Serialize( null == a_Value ? null : Encoding.UTF8.GetBytes( a_Value ) );
	}

	public void Serialize( byte[] a_Value )
	{
		if( null == a_Value )
		{
			m_Writer.Write( -1 );
			return;
		}
		m_Writer.Write( a_Value.Length );
		m_Writer.Write( a_Value );
	}

	public int DeserializeInt()
	{
		return m_Reader.ReadInt32();
	}

	public float DeserializeFloat()
	{
		return m_Reader.ReadSingle();
	}

	public string DeserializeString()
	{
		byte[] bytes = DeserializeByteArray();
		return null == bytes ? null : Encoding.UTF8.GetString( bytes );
	}

	/// <summary>
	/// Throws EndOfStreamException when the data is shorter than its length prefix says.
	/// </summary>
	public byte[] DeserializeByteArray()
	{
		int length = m_Reader.ReadInt32();
		if( length < 0 )
		{
			return null;
		}
		byte[] bytes = m_Reader.ReadBytes( length );
		if( bytes.Length != length )
		{
			throw new EndOfStreamException( "Byte array of " + length + " bytes cut short at " + bytes.Length + "." );
		}
		return bytes;
	}
}

using UnityEngine;
using System.Collections;

//Used to send a Unity SendMessage at various times

public class SendMessageHelper : MonoBehaviour
{
	//Usefull GameObject reference where method that should be called exists
	[SerializeField]
	private GameObject m_TargetGameObject;
	
	//The method that will be called with SendMessage
	[SerializeField]
	private string m_MethodToCall;
	
	//Should the method be called on Awake, can be combined with other methods below
	[SerializeField]
	private bool m_SendOnAwake;
	
	//Should the method be called on Start, can be combined with other methods above or below
	[SerializeField]
	private bool m_SendOnStart;
	
	//Should the method be called on Enable, can be combined with other methods above or below
	[SerializeField]
	private bool m_SendOnEnable;

	//Should the method be called on Disable, can be combined with other methods above or below
	[SerializeField]
	private bool m_SendOnDisable;
	
	//Should the method be called on Destroy, can be combined with other methods above or below
	[SerializeField]
	private bool m_SendOnDestroy;
	
	//How long the delay should be for SendOnStart
	[SerializeField]
	private float m_SendOnStartDelay;
	
	/// <summary>
	/// Awake and OnEnable both run on first activation. If both flags are set, the message is sent
	/// twice, before Start.
	/// </summary>
	private void Awake()
	{
		if( true == m_SendOnAwake )
		{
			DoSendMessage();
		}
	}
	
	/// <summary>
	/// Declared as a coroutine so the optional delay can be awaited. A delay of zero or less sends
	/// during Start without waiting.
	/// </summary>
	private IEnumerator Start()
	{
		if( true == m_SendOnStart )
		{
			if( m_SendOnStartDelay > 0 )
			{
				yield return new WaitForSeconds( m_SendOnStartDelay );
			}
			
			DoSendMessage();
		}
	}
	
	private void OnEnable()
	{
		if( true == m_SendOnEnable )
		{
			DoSendMessage();
		}
	}
	
	private void OnDisable()
	{
		if( true == m_SendOnDisable )
		{
			DoSendMessage();
		}
	}
	
	private void OnDestroy()
	{
		if( true == m_SendOnDestroy )
		{
			DoSendMessage();
		}
	}
	
	private void DoSendMessage()
	{
		// Does nothing without a target or a method name. DontRequireReceiver means no error when
		// no component on the target has the method.
		if( null != m_TargetGameObject && false == string.IsNullOrEmpty( m_MethodToCall ) )
		{
			m_TargetGameObject.SendMessage( m_MethodToCall, SendMessageOptions.DontRequireReceiver );
		}
	}
}

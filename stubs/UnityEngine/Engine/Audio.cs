// Stand-in for Unity's audio (AudioClip, AudioSource, UnityEngine.Audio): the code only names these types; the game's sound goes through Wwise.
namespace UnityEngine.Audio
{
	public partial class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
	public partial class AudioClip : Object { }

	public partial class AudioSource : Behaviour { }
}

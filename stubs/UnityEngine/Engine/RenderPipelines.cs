// Stand-in for Unity's render-pipeline packages (UnityEngine.Rendering, URP, 2D lights, post-processing v2, Tilemaps): settings are kept; nothing renders.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum GraphicsTier { Tier1 = 0, Tier2 = 1, Tier3 = 2 }

	public partial struct ScriptableRenderContext { }

	/// <summary>Pipeline callbacks. No frame is rendered here, so nothing raises them.</summary>
	public static partial class RenderPipelineManager
	{
		public static event Action<ScriptableRenderContext, Camera[]> beginFrameRendering;
	}

	public partial class VolumeProfile : ScriptableObject { }

	public partial class Volume : MonoBehaviour
	{
		public VolumeProfile profile { get; set; }
	}
}

namespace UnityEngine.Rendering.Universal
{
	/// <summary>Placeholder: the namespace is imported by the code; none of its types is used.</summary>
	public enum StandInUniversalPipeline { }
}

namespace UnityEngine.Tilemaps
{
	/// <summary>Placeholder: the namespace is imported by the code; none of its types is used.</summary>
	public enum StandInTilemaps { }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
	public partial class Light2D : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float pointLightOuterRadius { get; set; } = 1f;
	}
}

namespace UnityEngine.Rendering.PostProcessing
{
	public partial class PostProcessEffectSettings : ScriptableObject
	{
		public bool active { get; set; } = true;

		/// <summary>Stand-in only: a copy of these settings.</summary>
		public PostProcessEffectSettings StandInCopy()
		{
			PostProcessEffectSettings c = (PostProcessEffectSettings)Activator.CreateInstance(GetType());
			c.name = name;
			c.active = active;
			return c;
		}
	}

	public sealed partial class Bloom : PostProcessEffectSettings { }
	public sealed partial class AmbientOcclusion : PostProcessEffectSettings { }
	public sealed partial class ColorGrading : PostProcessEffectSettings { }
	public sealed partial class LensDistortion : PostProcessEffectSettings { }
	public sealed partial class Vignette : PostProcessEffectSettings { }
	public sealed partial class ChromaticAberration : PostProcessEffectSettings { }

	public sealed partial class PostProcessProfile : ScriptableObject
	{
		public readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

		/// <summary>Stand-in only: a copy with copies of the effects (what Unity's instancing of a profile gives).</summary>
		public PostProcessProfile StandInCopy()
		{
			PostProcessProfile copy = new PostProcessProfile { name = name + " (Instance)" };
			foreach (PostProcessEffectSettings s in settings) copy.settings.Add(s.StandInCopy());
			return copy;
		}

		/// <summary>The profile's effect of type T, if it holds one.</summary>
		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
		{
			foreach (PostProcessEffectSettings s in settings)
				if (s is T t) { outSetting = t; return true; }
			outSetting = null;
			return false;
		}
	}

	public sealed partial class PostProcessVolume : MonoBehaviour
	{
		PostProcessProfile m_Profile;

		public PostProcessProfile sharedProfile { get; set; }
		/// <summary>This volume's own profile: on first use a copy of the shared profile, so the shared one is left unchanged.</summary>
		public PostProcessProfile profile
		{
			get { if (m_Profile == null && sharedProfile != null) m_Profile = sharedProfile.StandInCopy(); return m_Profile; }
			set { m_Profile = value; }
		}
	}
}

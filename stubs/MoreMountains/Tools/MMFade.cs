// Stand-in for MoreMountains Tools' MMFade: coroutines that fade the colour/alpha of images, texts, sprites, canvas groups and tilemaps over a duration on the frame loop.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.Tools
{
	public static class MMFade
	{
		private static float Delta(bool unscaled)
		{
			return unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		}

		public static IEnumerator FadeImage(Image target, float duration, Color color)
		{
			return FadeGraphic(target, duration, color);
		}

		public static IEnumerator FadeText(Text target, float duration, Color color)
		{
			return FadeGraphic(target, duration, color);
		}

		private static IEnumerator FadeGraphic(Graphic target, float duration, Color color)
		{
			if (target == null) yield break;
			Color start = target.color;
			float t = 0f;
			while (t < duration && target != null)
			{
				t += Time.deltaTime;
				target.color = Color.Lerp(start, color, t / duration);
				yield return null;
			}
			if (target != null) target.color = color;
		}

		public static IEnumerator FadeSprite(SpriteRenderer target, float duration, Color color, bool unscaled = true)
		{
			if (target == null) yield break;
			Color start = target.color;
			float t = 0f;
			while (t < duration && target != null)
			{
				t += Delta(unscaled);
				target.color = Color.Lerp(start, color, t / duration);
				yield return null;
			}
			if (target != null) target.color = color;
		}

		/// <summary>Fades the group's alpha from its current value to targetAlpha.</summary>
		public static IEnumerator FadeCanvasGroup(CanvasGroup target, float duration, float targetAlpha, bool unscaled = true)
		{
			if (target == null) yield break;
			yield return FadeCanvasGroup(target, duration, targetAlpha, target.alpha, unscaled, null);
		}

		/// <summary>Fades the group's alpha from fromAlpha to toAlpha, then calls onComplete.</summary>
		public static IEnumerator FadeCanvasGroup(CanvasGroup target, float duration, float toAlpha, float fromAlpha, bool unscaled, Action onComplete)
		{
			if (target == null) yield break;
			target.alpha = fromAlpha;
			float t = 0f;
			while (t < duration && target != null)
			{
				t += Delta(unscaled);
				target.alpha = Mathf.Lerp(fromAlpha, toAlpha, t / duration);
				yield return null;
			}
			if (target != null) target.alpha = toAlpha;
			if (onComplete != null) onComplete();
		}

		/// <summary>Fades a Super Tilemap Editor tilemap's tint alpha to targetAlpha.</summary>
		public static IEnumerator FadeTilemapGroup(CreativeSpore.SuperTilemapEditor.STETilemap target, float duration, float targetAlpha, bool unscaled = true)
		{
			if (target == null) yield break;
			Color start = target.TintColor;
			Color end = new Color(start.r, start.g, start.b, targetAlpha);
			float t = 0f;
			while (t < duration && target != null)
			{
				t += Delta(unscaled);
				target.TintColor = Color.Lerp(start, end, t / duration);
				yield return null;
			}
			if (target != null) target.TintColor = end;
		}
	}
}

/*
 * Static helpers shared by gameplay code. They cover sprite fades, spawning pooled particles,
 * delayed sounds, resetting animators, showing debug and HUD text, toggling "Whitebox" tilemaps,
 * finding and switching scene objects by tag or name, camera boundaries, Fungus dialog flow and
 * additive scene roots. Most helpers reach other systems through singletons (HUDController,
 * GameManager, BGLevelManager, SoundManager), so those must exist before they are called.
 * Coroutines such as FadeMultipleSprites must be started by a MonoBehaviour, and PlaySound starts
 * its own on GameManager. ShowFungusDialog and OnDialogFinishedCallback form a pair: the first
 * subscribes the second, which unfreezes characters and unsubscribes itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using Com.LuisPedroFonseca.ProCamera2D;
using CreativeSpore.SuperTilemapEditor;
using MoreMountains.Tools;
using UnityEngine;
using static CFX_SpawnSystem;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Unique helpers methods
    /// </summary>
    public static class Helpers
    {
        public static bool ShowWaterInEditor = false;

        /// <summary>
        /// Coroutine that fades every SpriteRenderer under parentObject toward alpha over duration
        /// seconds. With immediately set, it applies the alpha at once. A null parent ends the
        /// coroutine without doing anything.
        /// </summary>
        public static IEnumerator FadeMultipleSprites(GameObject parentObject, float duration, float alpha, bool immediately = false)
        {
            if (parentObject == null)
            {
                yield break;
            }

            SpriteRenderer[] childrens = parentObject.GetComponentsInChildren<SpriteRenderer>();

            if (immediately)
            {
                SetAlphaToChildrens(childrens, alpha);
                yield break;
            }

            // The start alpha is fixed rather than read from the sprites: fading to 1 starts from
            // 0, any other target starts from 1. For example, alpha 0.5 eases from 1 down to 0.5.
            float currentAlpha = 1.0f;
            if (alpha == 1) currentAlpha = 0.0f;

            float t = 0.0f;
            while (t < 1.0f)
            {
                float nextAlpha;
                
                nextAlpha = Mathf.SmoothStep(currentAlpha, alpha, t);

                SetAlphaToChildrens(childrens, nextAlpha);
                // t grows by deltaTime/duration each frame. With duration 2 and deltaTime 0.02,
                // that is 0.01 per frame, or about 100 frames. With duration 0 the first step
                // pushes t out of the loop, so the loop ends after one frame.
                t += Time.deltaTime / duration;
                yield return null;
            }

            // The final assignment lands exactly on the target, because the loop exits on the last
            // t below 1 and SmoothStep never reached it.
            SetAlphaToChildrens(childrens, alpha);
        }

        /// <summary>
        /// Replaces only the alpha of each renderer and keeps its own RGB tint. Null or destroyed
        /// entries in the array are skipped.
        /// </summary>
        public static void SetAlphaToChildrens(SpriteRenderer[] children, float alpha)
        {
            Color color = new Color(1, 1, 1, alpha);
            foreach (SpriteRenderer child in children)
            {
                if (child == null) continue;
                color.r = child.color.r;
                color.g = child.color.g;
                color.b = child.color.b;

                child.color = color;
            }
        }

        /// <summary>
        /// Extension method that takes an instance of the particle prefab from the CFX spawn pool
        /// and places it on parentObject. Returns its root ParticleSystem, or null when the prefab
        /// is null or the pool gives nothing back.
        /// </summary>
        public static ParticleSystem PlayParticle(this GameObject particleGameObject, GameObject parentObject, bool setParent = false, bool flipX = false, Vector3 offset = default(Vector3))
        {

            if (particleGameObject)
            {
                GameObject particle;

                particle = GetNextObject(particleGameObject, false);


                if (particle)
                {
                    // The instance is inactive while it is moved and scaled, then activated again
                    // at the end.
                    particle.SetActive(false);

                    particle.transform.position = parentObject.transform.position;
                    // The offset is added to localPosition, so it is relative to the particle's
                    // current parent, or to world space if it has none.
                    particle.transform.localPosition += offset;

                    // Scale copies the parent's local scale, with X negated when flipX is set,
                    // then multiplies by the magnitude of the particle's own X/Y scale. Example:
                    // parent (2,1,1), flipX, particle (-0.5,0.5,1) gives (-1,0.5,1). Z comes from
                    // the parent only.
                    Vector3 scale = flipX ? Vector3.Scale(parentObject.transform.localScale, new Vector3(-1, 1, 1)) : parentObject.transform.localScale;

                    scale.x *= Mathf.Abs(particle.transform.localScale.x);
                    scale.y *= Mathf.Abs(particle.transform.localScale.y);

                    particle.transform.localScale = scale;

                    // Parenting happens after position and scale are set. Assigning
                    // Transform.parent keeps the world transform, so the placement computed above
                    // is preserved.
                    if (setParent)
                        particle.transform.parent = parentObject.transform;

                    particle.SetActive(true);
                    return particle.GetComponent<ParticleSystem>();
                }
            }
            return null;
        }

        /// <summary>
        /// Same placement as PlayParticle, but the instance comes from BGSpawnSystem instead of the
        /// CFX pool. It is not an extension method.
        /// </summary>
        public static ParticleSystem PlayParticleLevel(GameObject particleGameObject, GameObject parentObject, bool setParent = false, bool flipX = false, Vector3 offset = default(Vector3))
        {
            if (particleGameObject)
            {
                GameObject particle;
                particle = BGSpawnSystem.GetNextObject(particleGameObject, false);

                if (particle)
                {
                    particle.SetActive(false);

                    particle.transform.position = parentObject.transform.position;
                    particle.transform.localPosition += offset;

                    Vector3 scale = flipX ? Vector3.Scale(parentObject.transform.localScale, new Vector3(-1, 1, 1)) : parentObject.transform.localScale;

                    scale.x *= Mathf.Abs(particle.transform.localScale.x);
                    scale.y *= Mathf.Abs(particle.transform.localScale.y);

                    particle.transform.localScale = scale;

                    if (setParent)
                        particle.transform.parent = parentObject.transform;

                    particle.SetActive(true);
                    return particle.GetComponent<ParticleSystem>();
                }
            }
            return null;
        }

        /// <summary>
        /// Plays a named sound after delay seconds by running PlaySoundDelay on GameManager, since
        /// a static class cannot host a coroutine. Music is stopped right away, not after the
        /// delay. If GameManager is missing, the music still stops but no sound is queued.
        /// </summary>
        public static void PlaySound(string sfxName, GameObject go, bool stopPlayingMusic = false, float delay = 0.0f)
        {
            if(SoundManager.Instance == null)
            {
                return;
            }

            if (stopPlayingMusic) SoundManager.Instance.StopIngameMusic();
            if (GameManager.Instance != null)
                GameManager.Instance.StartCoroutine(PlaySoundDelay(sfxName, go, delay));
        }

        private static IEnumerator PlaySoundDelay(string sfxName, GameObject go, float delay)
        {
            yield return new WaitForSeconds(delay);
            
            // SoundManager is checked again after the wait, because it may have been destroyed
            // during the delay.
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(sfxName, go);
            }
        }

        /// <summary>
        /// Posts a Wwise event on soundInstigator, which is null unless passed. Nothing is posted
        /// while the game is paused or when the event is null.
        /// </summary>
        public static void PlaySfx(AK.Wwise.Event audioClip, Vector3 position, bool loop = false, GameObject soundInstigator = null)
        {

            if (GameManager.Instance.Paused || audioClip == null)
            {
                return;
            }

            audioClip.Post(soundInstigator);
        }

        

        /// <summary>
        /// Extension that returns every Animator parameter to its controller default: bools, floats
        /// and ints take their default values, and triggers are cleared. It does nothing for a null
        /// animator, a missing controller or an inactive GameObject.
        /// </summary>
        public static void ResetParameters(this Animator animator)
        {
            if (animator == null || animator.runtimeAnimatorController == null || !animator.gameObject.activeInHierarchy)
            {
                return;
            }

            animator.StopPlayback();

            // Iterate over all Animator params and reset them to their default values
            foreach (AnimatorControllerParameter param in animator.parameters)
            {
                switch (param.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(param.name, param.defaultBool);
                        break;
                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(param.name, param.defaultFloat);
                        break;
                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(param.name, param.defaultInt);
                        break;
                    case AnimatorControllerParameterType.Trigger:
                        animator.ResetTrigger(param.name);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the god-mode state to the HUD developer text.
        /// </summary>
        public static void GodModeInfo(bool godModeState)
        {
            string godModeString = godModeState ? "GodMode On" : "GodMode Off";
            PersistentSingleton<HUDController>.Instance.DevText.text = godModeString;
		}
        
        /// <summary>
        /// Shows the scene name of the first active additive scene root, in array order. If no root
        /// is active, the text is left unchanged.
        /// </summary>
        public static void CurrentSceneInfo()
        {
            for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length; i++)
            {
                if(Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].activeSelf)
                {
                    PersistentSingleton<HUDController>.Instance.DevSceneNameText.text = Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene.name;
                    break;
                }
            }
		}

        /// <summary>
        /// Flips all tilemaps whose name starts with "Whitebox" based on the first one found. Every
        /// match is set to the opposite of that first tilemap's visibility, so mixed states become
        /// uniform. Example: first visible, second hidden, so both become hidden.
        /// </summary>
        public static void ToggleWhitebox()
        {
            STETilemap[] tilemaps = Object.FindObjectsOfType<STETilemap>();
            int targetTilemapIndex = -1;
            bool targetisVisible = false;

            for (int i = 0; i < tilemaps.Length; i++)
            {
                if (tilemaps[i].name.StartsWith("Whitebox"))
                {
                    if (targetTilemapIndex < 0)
                    {
                        targetTilemapIndex = i;
                        targetisVisible = !tilemaps[targetTilemapIndex].IsVisible;
                    }

                    tilemaps[i].IsVisible = targetisVisible;
                }
            }
        }

        /// <summary>
        /// Sets every "Whitebox" tilemap to isVisible. The first-match bookkeeping gives the same
        /// value for all matches.
        /// </summary>
        public static void SetWhiteBoxVisibility(bool isVisible)
        {
            STETilemap[] tilemaps = Object.FindObjectsOfType<STETilemap>();
            int targetTilemapIndex = -1;
            bool targetisVisible = false;

            for (int i = 0; i < tilemaps.Length; i++)
            {
                if (tilemaps[i].name.StartsWith("Whitebox"))
                {
                    if (targetTilemapIndex < 0)
                    {
                        targetTilemapIndex = i;
                        targetisVisible = isVisible;
                    }
                    tilemaps[i].IsVisible = targetisVisible;
                }
            }
        }

        /// <summary>
        /// Hides every tilemap whose name starts with "Whitebox".
        /// </summary>
        public static void DisableWhitebox()
        {
            STETilemap[] tilemaps = Object.FindObjectsOfType<STETilemap>();

            for (int i = 0; i < tilemaps.Length; i++)
            {
                if (tilemaps[i].name.StartsWith("Whitebox"))
                {
                    tilemaps[i].IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Toggles the HUD minimap's own active flag.
        /// </summary>
        public static void ToggleMinimap()
        {
            PersistentSingleton<HUDController>.Instance.Minimap.SetActive(!PersistentSingleton<HUDController>.Instance.Minimap.activeSelf);
        }

        /// <summary>
        /// Converts a world position to screen pixels and divides by fixed 1920 and 1080 values. A
        /// point at pixel (960,540) gives (0.5,0.5). The Z of the screen point is dropped.
        /// </summary>
        public static Vector2 GetCameraPlayEffectPosition(GameObject go)
        {
            Vector2 viewportPos = Camera.main.WorldToScreenPoint(go.transform.position);
            viewportPos.x /= 1920;
            viewportPos.y /= 1080;
            return viewportPos;
        }

        /// <summary>
        /// Climbs at most one level: if go has no BGHealth but its direct parent does, the parent
        /// is returned. Otherwise go itself is returned.
        /// </summary>
        public static GameObject GetMainCollisionObject(GameObject go)
        {
            GameObject result = go;

            if (ExtensionMethods.GetComponentNoAlloc<BGHealth>(result) == null
                && result.transform.parent != null
                && ExtensionMethods.GetComponentNoAlloc<BGHealth>(result.transform.parent.gameObject) != null)
            {
                result = result.transform.parent.gameObject;
                ExtensionMethods.GetComponentNoAlloc<BGHealth>(result);
            }

            return result;
        }

        /// <summary>
        /// Unlike GameObject.FindGameObjectsWithTag, this also finds inactive objects, because
        /// Resources.FindObjectsOfTypeAll returns them. Objects with any hideFlags, or whose scene
        /// has no name (such as prefab assets), are filtered out.
        /// </summary>
        public static GameObject[] FindObjectsByTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            Transform[] trs = Resources.FindObjectsOfTypeAll<Transform>();;
            foreach (Transform t in trs)
            {
                if (t.hideFlags == HideFlags.None)
                {
                    if (t.gameObject.scene.name != null)
                    {
                        if (t.gameObject.CompareTag(tag))
                        {
                            list.Add(t.gameObject);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Uses the same search and filters as FindObjectsByTag, and sets the active state of every
        /// match, including inactive ones.
        /// </summary>
        public static void SetActiveByTag(string tag, bool status)
        {
            Transform[] trs = Resources.FindObjectsOfTypeAll<Transform>();
            foreach (Transform t in trs)
            {
                if (t.hideFlags == HideFlags.None)
                {
                    if (t.gameObject.scene.name != null)
                    {
                        if (t.gameObject.CompareTag(tag))
                        {
                            t.gameObject.SetActive(status);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns off all four numeric camera boundaries. The current boundaries trigger is reset
        /// only when resetTrigger is true, but its reference is always cleared. Nothing happens if
        /// the level camera or the component is missing.
        /// </summary>
        public static void ResetCameraNumericBoundaries(bool resetTrigger = true)
        {
            if (Singleton<BGLevelManager>.Instance.Camera2d)
            {
                ProCamera2DNumericBoundaries proCamera2DNumericBoundaries = Singleton<BGLevelManager>.Instance.Camera2d.GetComponent<ProCamera2DNumericBoundaries>();
                if (proCamera2DNumericBoundaries)
                {
                    proCamera2DNumericBoundaries.UseTopBoundary = false;
                    proCamera2DNumericBoundaries.UseBottomBoundary = false;
                    proCamera2DNumericBoundaries.UseLeftBoundary = false;
                    proCamera2DNumericBoundaries.UseRightBoundary = false;

                    if (proCamera2DNumericBoundaries.CurrentBoundariesTrigger != null && resetTrigger) proCamera2DNumericBoundaries.CurrentBoundariesTrigger.ResetTrigger();

                    proCamera2DNumericBoundaries.CurrentBoundariesTrigger = null;
                }
            }
        }

        /// <summary>
        /// Marks all three dialog bubbles' input as cutscene or not, then runs the named block of
        /// GameManager's flowchart. If the block is not found, nothing runs and no callback is
        /// subscribed.
        /// </summary>
        public static void ShowFungusDialog(string fungusBlock, bool unfreezeAllOnComplete = true, bool isCutSceneDialog = false)
        {

            PersistentSingleton<HUDController>.Instance.SetConrollerButtons();

            PersistentSingleton<HUDController>.Instance.NPCDialogBubble.GetComponent<Fungus.DialogInput>().SetIsCutScene(isCutSceneDialog);
            PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<Fungus.DialogInput>().SetIsCutScene(isCutSceneDialog);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogBubble.GetComponent<Fungus.DialogInput>().SetIsCutScene(isCutSceneDialog);

            Fungus.Flowchart dialogFlowChart = PersistentSingleton<GameManager>.Instance.Flowchart;
            if (dialogFlowChart)
            {
                Fungus.Block executeBlock = dialogFlowChart.FindBlock(fungusBlock);

                if (executeBlock)
                {
                    // OnDialogFinishedCallback is subscribed only when the block exists, and it
                    // unsubscribes itself once the flowchart completes.
                    if (unfreezeAllOnComplete) dialogFlowChart.OnCompleteAction += OnDialogFinishedCallback;

                    dialogFlowChart.ExecuteBlock(executeBlock);
                }
            }
        }

        /// <summary>
        /// Tells all three dialog writers to hide their bubble at the end of a cutscene line.
        /// </summary>
        public static void NotifyCutsceneDialogBubbleEnd()
        {
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.OnCutsceneHideBubble();
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.OnCutsceneHideBubble();
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.OnCutsceneHideBubble();
        }

        /// <summary>
        /// Runs when the flowchart completes: it unfreezes all characters, then removes itself so
        /// it fires only once per ShowFungusDialog call.
        /// </summary>
        public static void OnDialogFinishedCallback()
        {
            Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
            PersistentSingleton<GameManager>.Instance.Flowchart.OnCompleteAction -= OnDialogFinishedCallback;
        }

        /// <summary>
        /// Activates the NPC bubble and places it over a world point. GetScreenPosition gives
        /// canvas-space coordinates, to which the optional X/Y offsets are added.
        /// </summary>
        public static void SetNPCDialogPosition(Vector2 targetPosition, float dialogXOffset = 0.0f, float dialogYOffset = 0.0f)
        {
            GameObject dialogBubble = PersistentSingleton<HUDController>.Instance.NPCDialogBubble;
            dialogBubble.SetActive(true);
            RectTransform canvasRect = (RectTransform)dialogBubble.GetComponent<Canvas>().rootCanvas.transform;
            RectTransform rectTransform_ = (RectTransform)dialogBubble.transform;
            Vector2 screenPosition = GetScreenPosition(targetPosition, canvasRect, rectTransform_);

            dialogBubble.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPosition.x + dialogXOffset, screenPosition.y + dialogYOffset);
        }

        /// <summary>
        /// Applies the same cutscene writing settings to all three writers. ResetDialogSettings
        /// restores speed 60, punctuation pause 0.25 and both flags false, and also clears the
        /// cutscene input flag.
        /// </summary>
        public static void SetCutscenesDialogsSettings()
        {
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetWritingSpeed(99999.0f);
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetPuntuationPause(-1);
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetForceCutsceneWriting(true);
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetWriteWholeWords(true);

            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetWritingSpeed(99999.0f);
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetPuntuationPause(-1);
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetWriteWholeWords(true);
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetForceCutsceneWriting(true);

            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetWritingSpeed(99999.0f);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetPuntuationPause(-1);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetWriteWholeWords(true);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetForceCutsceneWriting(true);
        }

        public static void ResetDialogSettings()
        {
            PersistentSingleton<HUDController>.Instance.NPCDialogBubble.GetComponent<Fungus.DialogInput>().SetIsCutScene(false);
            PersistentSingleton<HUDController>.Instance.SayDialogBubble.GetComponent<Fungus.DialogInput>().SetIsCutScene(false);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogBubble.GetComponent<Fungus.DialogInput>().SetIsCutScene(false);

            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetWritingSpeed(60.0f);
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetPuntuationPause(0.25f);
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetForceCutsceneWriting(false);
            PersistentSingleton<HUDController>.Instance.NPCDialogBubbleWriter.SetWriteWholeWords(false);

            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetWritingSpeed(60.0f);
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetPuntuationPause(0.25f);
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetWriteWholeWords(false);
            PersistentSingleton<HUDController>.Instance.SayDialogWriter.SetForceCutsceneWriting(false);

            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetWritingSpeed(60.0f);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetPuntuationPause(0.25f);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetWriteWholeWords(false);
            PersistentSingleton<HUDController>.Instance.CutSceneDialogWriter.SetForceCutsceneWriting(false);
        }

        /// <summary>
        /// viewportPosition actually holds screen pixels, and screenPos holds the 0..1 viewport
        /// point. X is scaled to canvas width, and Y to canvas height minus the bubble's height.
        /// Example: canvas 1920x1080, bubble 200 tall, viewport (0.5,0.75) gives (960,610).
        /// </summary>
        static Vector2 GetScreenPosition(Vector2 position, RectTransform _canvasRect, RectTransform _rectTransform)
        {
            Camera cam = Singleton<BGLevelManager>.Instance.Camera2d.GetComponent<Camera>();
            Vector2 viewportPosition = cam.WorldToScreenPoint(position);
            Vector2 screenPos = cam.ScreenToViewportPoint(viewportPosition);
            return new Vector2((screenPos.x * _canvasRect.sizeDelta.x), -_rectTransform.sizeDelta.y + (screenPos.y * _canvasRect.sizeDelta.y));
        }

        public static void TurnOnAdditiveScene(int additiveSceneNumber)
        {
            for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length; i++)
            {
                string _sceneName = Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene.name;

                // Matches scene names ending in "_" plus the number. For 12, the last 3 characters
                // must equal "_12", so "Forest_12" matches and "Forest_112" does not. A name
                // shorter than the suffix makes Substring throw ArgumentOutOfRangeException.
                if (_sceneName.Substring(_sceneName.Length - additiveSceneNumber.ToString().Length - 1) == "_" + additiveSceneNumber.ToString())
                {
                    Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].SetActive(true);
                    // The info text is refreshed after each match, but it shows the first active
                    // root in array order, which may not be the one just turned on.
                    CurrentSceneInfo();
                }
            }
        }

        /// <summary>
        /// Deactivates every additive root that lives in the same scene as go.
        /// </summary>
        public static void TurnOffAdditiveScenes(GameObject go)
        {
            for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length; i++)
            {
                if (Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene == go.scene)
                {
                    Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Uses the same "_" plus number suffix rule as TurnOnAdditiveScene, but deactivates the
        /// matching roots.
        /// </summary>
        public static void TurnOffAdditiveScenes(int additiveSceneNumber)
        {
            for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length; i++)
            {
                string _sceneName = Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene.name;

                if (_sceneName.Substring(_sceneName.Length - additiveSceneNumber.ToString().Length - 1) == "_" + additiveSceneNumber.ToString())
                {
                    Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the localized saved-game HUD message. On the first save only, tracked by a
        /// flowchart boolean, it runs the "Forest_FirstCheckpoint" block.
        /// </summary>
        public static void DisplaySavingInfo()
        {
            PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.SystemMesage, LocalizationManager.Localize("GAMETEXT.SavedGame")); 

            Fungus.Flowchart checkpointFlowChart = PersistentSingleton<GameManager>.Instance.Flowchart;

            if (checkpointFlowChart)
            {
                if (!checkpointFlowChart.GetBooleanVariable("WasCheckpointFirstTimeActivated"))
                {
                    // The flag is set before the block lookup, so a missing block is never
                    // retried.
                    checkpointFlowChart.SetBooleanVariable("WasCheckpointFirstTimeActivated", true);
                    Fungus.Block executeBlock = checkpointFlowChart.FindBlock("Forest_FirstCheckpoint");

                    if (executeBlock)
                    {
                        // Assigning null removes every OnCompleteAction handler, including a
                        // pending OnDialogFinishedCallback.
                        checkpointFlowChart.OnCompleteAction = null;
                        checkpointFlowChart.ExecuteBlock(executeBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first object of the type with this exact name, including inactive objects
        /// and loaded assets. Returns null if none matches.
        /// </summary>
        public static Object Find(string name, System.Type type)
        {
            foreach (Object target in Resources.FindObjectsOfTypeAll(type))
            {
                if (target.name == name) return target;
            }

            return null;
        }

        /// <summary>
        /// Activates every Transform's GameObject with this name and no hideFlags. Unlike
        /// FindObjectsByTag, there is no scene check.
        /// </summary>
        public static void EnableObjectByName(string name)
        {
            Transform[] trs = Resources.FindObjectsOfTypeAll<Transform>();
            foreach (Transform t in trs)
            {
                if (t.hideFlags == HideFlags.None)
                {
                    if (t.name == name)
                    {
                        t.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same search as EnableObjectByName, but deactivates the matches.
        /// </summary>
        public static void DisableObjectByName(string name)
        {
            Transform[] trs = Resources.FindObjectsOfTypeAll<Transform>();
            foreach (Transform t in trs)
            {
                if (t.hideFlags == HideFlags.None)
                {
                    if (t.name == name)
                    {
                        t.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}

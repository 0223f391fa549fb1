/*
 * Captures the main camera's render texture as PNG files in the persistent data path. Save runs a
 * coroutine on the GameManager singleton that saves four shots, one step per frame: the plain
 * view; one with the HUD alpha toggled; one with the player hidden, with the 2D camera's spotlight
 * child lit and fixed in place when not in a house; and one with the HUD toggled back. The
 * coroutine then restores the player and the spotlight. Each shot keeps only the top 1080 rows of
 * the image, and fully clear pixels are replaced with the camera background colour.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

using MoreMountains.CorgiEngine;
using MoreMountains.Tools;


public static class SaveTextureToFile
{
        public static void Save()
        {
                // A static class cannot run coroutines itself, so it borrows the GameManager
                // MonoBehaviour; the sequence stops if that object is disabled or destroyed.
                PersistentSingleton<GameManager>.Instance.StartCoroutine(SaveScreenshots());
        }
        /// <summary>
        /// Number of rows kept from the top of each capture; the camera's target texture must be at
        /// least this tall for the crop to fit.
        /// </summary>
        static int _heightInPixelsOfCertificate = 1080;
        private static void SetPlayerVisiblity(bool value)
        {
                // Only Players[0] is affected: its own sprite, its first child's sprite and its
                // hair.
                Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<SpriteRenderer>().enabled = value;
                Singleton<LevelManager>.Instance.Players[0].gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = value;
                if (value)
                {
                        Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<HairController>().EnableHair();
                }
                else
                {
                        Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<HairController>().DisableHair();
                }
        }

        private static void ToggleHudVisibility()
        {
                // Any alpha above 0 becomes 0, otherwise 1. A starting alpha of 0.5 therefore goes
                // to 0 and then to 1 after two toggles.
                var alpha = PersistentSingleton<HUDController>.Instance.HUDMessagesController.gameObject.GetComponent<CanvasGroup>().alpha;
                if (alpha > 0)
                {
                        alpha = 0;
                }
                else
                {
                        alpha = 1;
                }
                PersistentSingleton<HUDController>.Instance.HUDMessagesController.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
        }
        private static IEnumerator SaveScreenshots()
        {
                SaveTexture();

                // Waiting for the end of the frame lets each visibility change render before the
                // next capture reads the texture.
                yield return new WaitForEndOfFrame();

                ToggleHudVisibility();

                yield return new WaitForEndOfFrame();

                SaveTexture("hud1");

                yield return new WaitForEndOfFrame();

                SetPlayerVisiblity(false);

                GameObject spotlight = null;

                // The spotlight stays null inside a house, which also skips its restore at the
                // end.
                if (!Singleton<BGLevelManager>.Instance.DayNightManager.IsInHouse)
                {
                        if (Singleton<BGLevelManager>.Instance.Camera2d.transform.Find("SpotlightFuture") != null)
                        {
                                spotlight = Singleton<BGLevelManager>.Instance.Camera2d.transform.Find("SpotlightFuture").gameObject;
                        }                        
                        if (spotlight)
                        {
                                // The follower is disabled first so it does not move the spotlight
                                // away from the fixed local position set below.
                                spotlight.GetComponent<SceneViewCameraFollower>().enabled = false;
                                spotlight.GetComponent<Light>().enabled = true;
                                var vector3 = new Vector3(0.5f, -0.8f, -1);
                                spotlight.transform.localPosition = vector3;
                        }
                }


                yield return new WaitForEndOfFrame();

                SaveTexture("noplayer");

                yield return new WaitForEndOfFrame();

                ToggleHudVisibility();

                yield return new WaitForEndOfFrame();

                SaveTexture("hud2");

                yield return new WaitForEndOfFrame();

                SetPlayerVisiblity(true);
                if (spotlight)
                {
                        spotlight.GetComponent<SceneViewCameraFollower>().enabled = true;
                        spotlight.GetComponent<Light>().enabled = false;
                }
        }
        private static void SaveTexture(string suffix = "")
        {
                // Camera.main must render into a targetTexture; ReadPixels copies from whichever
                // RenderTexture is active.
                RenderTexture.active = Camera.main.targetTexture;
                Texture2D texture = new Texture2D(Camera.main.targetTexture.width, Camera.main.targetTexture.height, TextureFormat.RGBA32, false);
                texture.ReadPixels(new Rect(0, 0, Camera.main.targetTexture.width, Camera.main.targetTexture.height), 0, 0, false);

                //Apply pixel changes
                texture.Apply();

                // GetPixels counts y from the bottom, so starting at height - 1080 takes the top
                // rows. For a 1440-high texture that is rows 360 to 1439.
                Color[] pix = texture.GetPixels(0,
                    texture.height - _heightInPixelsOfCertificate,
                    texture.width,
                    _heightInPixelsOfCertificate);

                Texture2D scaled = new Texture2D(texture.width,
                                                _heightInPixelsOfCertificate,
                                                TextureFormat.RGBA32,
                                                false);

                //Apply pixels to texture
                scaled.SetPixels(pix);

                //Fill transparent pixels with the camera background colour
                Texture2D filledTexture = SaveTextureToFile.FillInClear(scaled, Camera.main.backgroundColor);

                // Uploads the SetPixels and FillInClear edits made on scaled, which is the same
                // texture FillInClear returns.
                filledTexture.Apply();

                byte[] dataPNG = filledTexture.EncodeToPNG();

                //Saving Texture
                string pathName;
                // Day of year, minute and second are joined without separators between minute and
                // second. Day 45 at minute 12, second 5 with suffix hud1 gives
                // sshot45_125hud1.png.
                pathName = Application.persistentDataPath + "/sshot" + DateTime.Today.DayOfYear + "_" + DateTime.Now.Minute + DateTime.Now.Second + suffix + ".png";
                File.WriteAllBytes(pathName, dataPNG);

                Debug.Log("Screenshot saved to =" + pathName);
        }

        /// <summary>
        /// Replaces only pixels exactly equal to Color.clear (all four channels zero) and edits
        /// tex2D in place. The caller must call Apply afterwards.
        /// </summary>
        public static Texture2D FillInClear(Texture2D tex2D, Color whatToFillWith)
        {
                for (int x = 0; x < tex2D.width; x++)
                {
                        for (int y = 0; y < tex2D.height; y++)
                        {
                                if (tex2D.GetPixel(x, y) == Color.clear)
                                        tex2D.SetPixel(x, y, whatToFillWith);
                        }
                }
                return tex2D;
        }
}

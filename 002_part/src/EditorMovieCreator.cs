/*
 * Records play-mode frames as numbered PNG files in a new folder, ready to be joined into a movie.
 * Start locks Time.captureFramerate, chooses an unused folder and sets the screen resolution.
 * Update then writes one image per frame within the configured frame range, taken either from
 * m_CameraTexture or from a screenshot.
 */
using System.IO;
using UnityEngine;

/*
How to create a movie from captured frames:

ffmpeg -r 25 -f image2 -qscale 5 -s 1440x810 -i shot_%04d.png output.mp4
*/

public class EditorMovieCreator : MonoBehaviour
{
	public string m_OutputFolder = "EditorMovieCreatorOutput_";
	public int m_RecordFrameRate = 25;
	public int m_HRes = 1920;
	public int m_VRes = 1080;
	public int m_SizeMultiplier = 1;
	public int m_FirstRecordFrame = 0;
	public int m_LastRecordFrame = -1; // Use -1 for no last frame limit
	public bool m_DoRecording = false;
	public bool m_RecordingPaused = false;
	public bool m_StartCaptureFileAtZero = false;
	private int m_CaptureFrame = 0;
	public bool m_CaptureFromTexture = false;
	public RenderTexture m_CameraTexture = null;

	private string m_RealFolder = "";
	private int m_FirstCaptureFrame = -1;

	void Start()
	{
		if (m_DoRecording)
		{
			Time.captureFramerate = m_RecordFrameRate;
			// Probes prefix1, prefix2 and onward. If prefix1 and prefix2 already exist, the folder
			// becomes prefix3.
			int iFolderNumber = 1;
			m_RealFolder = m_OutputFolder + iFolderNumber;
			while (Directory.Exists(m_RealFolder))
			{
				m_RealFolder = m_OutputFolder + iFolderNumber;
				iFolderNumber++;
			}
			Directory.CreateDirectory(m_RealFolder);
			Screen.SetResolution(m_HRes, m_VRes, false);
		}
	}

	void Update()
	{
		if (m_DoRecording && !m_RecordingPaused)
		{
			Time.captureFramerate = m_RecordFrameRate;
			// A value of -1 for m_LastRecordFrame disables the upper limit. Both range bounds are
			// inclusive frame counts.
			if ((Time.frameCount >= m_FirstRecordFrame) && (m_LastRecordFrame == -1 || Time.frameCount <= m_LastRecordFrame))
			{
				if (m_FirstCaptureFrame < 0)
				{
					m_FirstCaptureFrame = Time.frameCount;
				}
				// The number is either the capture counter starting at 0 or the frame count,
				// padded to four digits, so frame 37 gives shot_0037.png.
				string strFilename = string.Format("{0}/shot_{1:D04}.png", m_RealFolder, m_StartCaptureFileAtZero ? m_CaptureFrame : Time.frameCount);
				m_CaptureFrame++;
				if (m_CaptureFromTexture && m_CameraTexture != null)
				{
					// Makes the texture active, copies it into a temporary RGB24 texture, encodes
					// it to PNG and destroys the temporary texture every frame.
					RenderTexture.active = m_CameraTexture;
					Texture2D tex = new Texture2D(m_CameraTexture.width, m_CameraTexture.height, TextureFormat.RGB24, false);
					tex.ReadPixels(new Rect(0, 0, m_CameraTexture.width, m_CameraTexture.height), 0, 0, false);
					tex.Apply();
					byte[] bytes = tex.EncodeToPNG();
					System.IO.File.WriteAllBytes(strFilename, bytes);
					Destroy(tex);
				}
				else
				{
					ScreenCapture.CaptureScreenshot(strFilename, m_SizeMultiplier);
				}
			}
		}
		else
		{
			// Whenever recording is off or paused, the capture rate is set to 10.
			Time.captureFramerate = 10;
		}
	}
}

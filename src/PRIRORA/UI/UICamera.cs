using UnityEngine;

namespace PRIRORA{namespace UI{
	
	///<summary>
	///The UI Camera component:
	///It features:
	/// - static access(you can have 1 instance / scene instantiated)
	/// - capturing a region of the rendered screen into a texture, handed to a delegate on the next update
	///</summary>
	[DisallowMultipleComponent]
	public class UICamera : MonoBehaviour {
		
		/// <summary>
		/// Holds the instance that ran Awake most recently, so with a second camera in the scene
		/// the later one wins.
		/// </summary>
		static public UICamera Instance {get{return s_instance;}}
		static private UICamera s_instance = null;
		
		public Texture2D Screenshot{ get{return m_screenShot;}}
		
		public delegate void OnScreenShotDone(Texture2D texture);
		
		/// <summary>
		/// The capture itself happens in the next OnPostRender. The delegate is called in the
		/// Update after that, so the result arrives at least one frame later.
		/// </summary>
		public void StartScreenShot(Rect worldPos, OnScreenShotDone ssDeleg){
			m_screenShot = null;
			m_screenShotPos = worldPos;
			m_onFinish = ssDeleg;
		}
		
		void Awake()
		{
			s_instance = this;
		}
		
		/// <summary>
		/// The delegate runs only once. It is cleared here, while the texture stays readable
		/// through Screenshot.
		/// </summary>
		void Update () {
			if( m_onFinish != null && m_screenShot != null){
				m_onFinish(m_screenShot);
				m_onFinish = null;
			}
		}
		
		private Rect m_screenShotPos = new Rect();
		private Texture2D m_screenShot;
		private OnScreenShotDone m_onFinish;
		void OnPostRender () {
		
			// A zero-sized rect means no capture is pending. It is reset after every capture, so
			// each request is read only once.
			if(m_screenShotPos.height == 0 && m_screenShotPos.width == 0)
				return;
			//convert to bottom pivoted coordinates:
			
			//(I) the given position is positioned from the center, offset it to be center bottom
			m_screenShotPos.center += new Vector2(Screen.width*0.5f - m_screenShotPos.width*0.5f, Screen.height*0.5f - m_screenShotPos.height*0.5f);

			//create the texture
			m_screenShot = new Texture2D(Mathf.FloorToInt(m_screenShotPos.width), Mathf.FloorToInt(m_screenShotPos.height),TextureFormat.RGB24,false);
			// ReadPixels reads from the active render target, which is why this runs in
			// OnPostRender, once the camera has finished drawing.
			m_screenShot.ReadPixels(m_screenShotPos, 0, 0);
			m_screenShot.Apply();
			m_screenShotPos = new Rect();
		}
	}
}}

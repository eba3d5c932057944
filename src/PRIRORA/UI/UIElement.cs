using UnityEngine;

namespace PRIRORA{namespace UI{
	///<summary>
	///The UI element class is a base class to represent ANY element part of your GUI (can be buttons, scrollers and ANY element which might need to update every frame)
	///To add a UI manager, just attach instantiate a UI element (or an inherited class type) and pass the transform and the collider that acts as a touch area (or a sprite renderer that will return it's bounds collider region)
	///If using row collider component, for the UIManager to properly detect the region of the GUIElement, please use UILib.AddUIElement(Transform); this will ensure that properly created components will be updated each frame
	///</summary>
	public class UIElement {
		/// <summary>
		/// Stays null when construction fails (no transform, or neither a collider nor a sprite).
		/// Every getter then reports an empty region at the origin.
		/// </summary>
		protected Transform m_transform;
		
		/// <summary>
		/// Stores half extents already multiplied by scale, so Width and Height double them back. A
		/// size of 4 at scale 0.5 gives 1 here and a Width of 2.
		/// </summary>
		protected Vector2 m_colliderSize = Vector2.zero;
		protected Vector2 m_colliderCenter = Vector2.zero;
		
		/// <summary>
		/// The unscaled collider center and size, kept so that UpdateCollider() can rescale later
		/// without needing the collider again.
		/// </summary>
		protected Vector2 m_oldSize = Vector2.zero;
		protected Vector2 m_oldCenter = Vector2.zero;
		
		public UIElement (Transform trans, BoxCollider2D boxCol = null)
		{
			_Initialize(trans, boxCol);
		}
		public virtual bool IsHit(Vector2 worldPos){
			return _IsHit(worldPos);
		}
		
		public virtual void Update(float dt){}
		
		//getters:
		//get collider region
		public float Height {get{return m_colliderSize.y*2;}}
		public float Top {get{return Center.y + m_colliderSize.y;}}
		public float Bottom {get{return Center.y - m_colliderSize.y;}}
		
		public float Width {get{return m_colliderSize.x*2;}}
		public float Left {get{return Center.x - m_colliderSize.x;}}
		public float Right {get{return Center.x + m_colliderSize.x;}}
		
		public Vector2 Center {get{if(m_transform == null)
									return Vector2.zero; return (Vector2)m_transform.position+m_colliderCenter;}}
		
		public bool IsGameObjectActiveInHeirarchy {
			get{	if(m_transform != null)
						return m_transform.gameObject.activeInHierarchy;
					return false;}}
		
		public Transform transform {get{return m_transform;}}
		
		//update the collider portions(in case scale changes happen)
		public void UpdateCollider(Vector2 newCenter, Vector2 newSize)
		{
			if(m_transform == null)
				return;
			//collider center based on scale
			float xS = Mathf.Abs(m_transform.lossyScale.x);
			float yS = Mathf.Abs(m_transform.lossyScale.y);
			m_colliderCenter = new Vector2(newCenter.x*xS, newCenter.y*yS);
			
			//collider size based on scale
			m_colliderSize = new Vector2(newSize.x*0.5f*xS, newSize.y*0.5f*yS);
		}
		/// <summary>
		/// Recomputes from the stored unscaled values. When the region came from a SpriteRenderer,
		/// those values stay zero and the region collapses.
		/// </summary>
		public void UpdateCollider()
		{
			if(m_transform == null)
				return;
			//collider center based on scale
			float xS = Mathf.Abs(m_transform.lossyScale.x);
			float yS = Mathf.Abs(m_transform.lossyScale.y);
			m_colliderCenter = new Vector2(m_oldCenter.x*xS, m_oldCenter.y*yS);
			
			//collider size based on scale
			m_colliderSize = new Vector2(m_oldSize.x*0.5f*xS, m_oldSize.y*0.5f*yS);
		}
		
		private void _Initialize(Transform trans, BoxCollider2D boxCol)
		{
			if(trans == null)
			{
				Debug.LogError("argument is null");
				return;
			}
			
			m_transform = trans;
			
			_InitializeColliderRegion(boxCol);
		}
		
		private void _InitializeColliderRegion(BoxCollider2D boxCol)
		{
			if( boxCol == null)
				boxCol = m_transform.gameObject.GetComponent<BoxCollider2D>();
			
			//ignore the z position and apply the x and y positions to the center of this element
			float xS = Mathf.Abs(m_transform.lossyScale.x);
			float yS = Mathf.Abs(m_transform.lossyScale.y);
			// Only when both axes are zero is 1 used for both. If just one axis is zero, that axis
			// still gives a zero extent.
			if( xS == 0 && yS == 0)
			{
				xS = 1f;
				yS = 1f;
			}
			if( boxCol != null)
			{
				m_oldCenter = boxCol.center;
				m_oldSize = boxCol.size;
				m_colliderCenter = new Vector2(boxCol.center.x*xS, boxCol.center.y*yS);
				m_colliderSize = new Vector2(boxCol.size.x*0.5f*xS, boxCol.size.y*0.5f*yS);
			}
			else
			{
				SpriteRenderer spriteRend = m_transform.gameObject.GetComponent<SpriteRenderer>();
				if( spriteRend != null)
				{
					m_colliderCenter = Vector2.zero;
					// bounds is already in world space, so the scale is not applied again.
					m_colliderSize = new Vector2(spriteRend.bounds.size.x*0.5f, spriteRend.bounds.size.y*0.5f);
				}else
				{
					Debug.LogError("UIElements must have a BoxCollider2D component or a SpriteRenderer");
					m_transform = null;
				}
			}
		}
		
		/// <summary>
		/// The test uses strict comparisons, so a point exactly on an edge counts as a miss.
		/// </summary>
		private bool _IsHit(Vector2 worldPos){
			//check the y and x position:
			if(worldPos.y > Bottom && worldPos.y < Top && worldPos.x > Left && worldPos.x < Right){
				return true;
			}
			return false;
		}
	}
}}

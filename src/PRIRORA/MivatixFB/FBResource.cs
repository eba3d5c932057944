using UnityEngine;

namespace PRIRORA.MivatixFB
{
	public class FBResource
	{
		protected WWW m_www;
		protected WWWState m_state;
		
		protected string m_urlString 	= string.Empty;
		
		public FBResource(string url)
		{
			m_urlString = url;
		}
		
		public void ProcessRequest()
		{
			// An empty URL has nothing to download, so the resource fails and leaves the loader.
			if(!string.IsNullOrEmpty(m_urlString)) _Request();
			else
			{
				m_state = WWWState.ERROR;
				if(FBResourceLoader.Instance != null) FBResourceLoader.Instance.RemoveResource(this);
			}
		}
		
		public void Update()
		{
			if(m_www == null) return;
			
			// Only LOADING is examined, so a resource queues its removal once; the error check
			// comes first, so a failed download never reaches OnSuccess.
			if(m_state == WWWState.LOADING)
			{
				if(!string.IsNullOrEmpty(m_www.error))
				{
					m_state = WWWState.ERROR;
					if(FBResourceLoader.Instance != null) FBResourceLoader.Instance.RemoveResource(this);
				}
				else if(m_www.isDone)
				{
					m_state = WWWState.SUCCESS;
					// OnSuccess runs before the removal is queued, while m_www still holds the
					// downloaded data.
					OnSuccess();
					if(FBResourceLoader.Instance != null) FBResourceLoader.Instance.RemoveResource(this);
				}
			}
		}
		
		protected virtual void OnSuccess()
		{
			
		}
		
		public void ClearResource()
		{
			if(m_www != null) 
			{
				m_www.Dispose();
				m_www = null;
			}
		}
		
		private void _Request()
		{
			ClearResource();
			m_www = new WWW(m_urlString);
			m_state = WWWState.LOADING;
		}
	}
}

/*
 * Runs a queue of picture downloads, advanced each time _Update runs. Callers add resources
 * through the static Instance, which is set only between _Initialize and _Dispose; new resources
 * wait in m_toAdd, are started and moved into m_resources while fewer than MAX_RESOURCE_COUNT are
 * active, and are polled on every update. Finished or failed resources ask to be removed, and that
 * removal list is applied at the end of the same pass, so m_resources is not changed while it is
 * being polled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORA.MivatixFB
{
	public class FBResourceLoader : Manager
	{
		//************************************************
		//INITIALIZATION
		//************************************************
		private static FBResourceLoader s_instance = null;
		/// <summary>
		/// The instance is published before the lists exist; _HasInitialized reports true only once
		/// both have happened.
		/// </summary>
		protected override void _Initialize(params object[] param)
		{
			s_instance = this;
			_InitializeVariables();
			base._Initialize(param);
		}
		
		protected override bool _HasInitialized()
		{
			if(null == s_instance) return false;
			if(null == m_resources || null == m_toRemove || null == m_toAdd) {return false;}
			return true;
		}
		//**************************************************
		//
		//**************************************************
		
		//************************************************
		//UPDATE
		//************************************************
		protected override void _Update(float dt)
		{
			_UpdateInternal();
			
			base._Update(dt);
		}
		//**************************************************
		//
		//**************************************************
		
		//************************************************
		//DISPOSAL
		//************************************************
		protected override void _Dispose()
		{
			// Clearing the instance first makes the null checks in FBResource and FBInviter skip
			// the loader from here on.
			s_instance = null;
			
			_ClearResource();
			base._Dispose();
		}
		//**************************************************
		//
		//**************************************************
		
		//************************************************
		//PUBLIC FUNCTIONS
		//************************************************
		//Instance
		public static FBResourceLoader Instance {
			get {
				return s_instance;
			}
		}
		//**************************************************
		//
		//**************************************************
		
		//************************************************
		//PRIVATE FUNCTIONS
		//************************************************
		//Initialize Variables
		private void _InitializeVariables() 
		{
			m_resources = new List<FBResource>();
			m_toRemove = new List<FBResource>();
			m_toAdd = new List<FBResource>();
		}
		
		//Update
		private void _UpdateInternal()
		{
			if(m_resources != null)
			{
				// loading
				if(m_toAdd != null && m_toAdd.Count > 0 && m_resources.Count < MAX_RESOURCE_COUNT)
				{
					for(int i=0; i<m_toAdd.Count; ++i)
					{
						if(m_resources.Count >= MAX_RESOURCE_COUNT) break;
						
						// Entries are taken from the front of the queue and removed after being
						// started, so requests start in the order they were added; null entries
						// are just dropped.
						FBResource holder = m_toAdd[0];
						if(holder != null) 
						{
							holder.ProcessRequest();
							m_resources.Add(holder);	
						}
						m_toAdd.RemoveAt(0);
					}
				}
				
				//update remaining resources to load
				for(int i=0; i<m_resources.Count; ++i)
				{
					FBResource holder = m_resources[i];
					// Polling may make a resource call RemoveResource, which only appends to
					// m_toRemove.
					if(holder != null) holder.Update();
				}
			}
			
			// delete
			if(m_toRemove != null && m_toRemove.Count > 0)
			{
				for(int i=0; i<m_toRemove.Count; ++i)
				{
					FBResource holder = m_toRemove[i];
					if(holder != null)
					{
						m_resources.Remove(holder);
						holder.ClearResource();
					}
				}
				m_toRemove = new List<FBResource>();
			}
		}
		
		//
		public void AddResource(ref FBFriend friend, string url)
		{
			// The new resource keeps this friend and sets its picture once the download succeeds;
			// nothing starts until the next update pass.
			if(m_toAdd != null) m_toAdd.Add(new FBInvitableResource(ref friend, url));
		}
		public void RemoveResource(FBResource resource)
		{
			// Removal is deferred to the delete step of _UpdateInternal, within the same pass when
			// called while resources are being polled.
			if(m_toRemove != null) m_toRemove.Add(resource);
		}
		
		/// <summary>
		/// Disposes the WWW of every pending, active and to-be-removed resource and empties all
		/// three lists; pending downloads are dropped without ever calling back.
		/// </summary>
		private void _ClearResource()
		{
			if(m_toAdd != null)
			{
				for(int i=0; i<m_toAdd.Count; ++i)
				{
					FBResource holder = m_toAdd[i];
					if(holder != null) holder.ClearResource();
				}
				m_toAdd = new List<FBResource>();
			}
			
			if(m_resources != null)
			{
				for(int i=0; i<m_resources.Count; ++i)
				{
					FBResource holder = m_resources[i];
					if(holder != null) holder.ClearResource();
				}
				m_resources = new List<FBResource>();
			}
			
			if(m_toRemove != null && m_toRemove.Count > 0)
			{
				for(int i=0; i<m_toRemove.Count; ++i)
				{
					FBResource holder = m_toRemove[i];
					if(holder != null) holder.ClearResource();
				}
				m_toRemove = new List<FBResource>();
			}
		}
		//**************************************************
		//
		//**************************************************
		
		//************************************************
		//VARIABLES
		//************************************************
		private const int MAX_RESOURCE_COUNT							= 100;
		
		private List<FBResource> m_resources;
		private List<FBResource> m_toRemove;
		private List<FBResource> m_toAdd;
		//**************************************************
		//
		//**************************************************
	}
}

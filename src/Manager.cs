using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base node of the manager tree. Each manager may own children; Update, Pause, Unpause, Dispose
/// and HasInitialized walk the tree recursively.
/// </summary>
public class Manager
{
	// References
	protected Manager m_parent;
	protected List<Manager> m_children;

	// Properties
	public Manager Parent { get { return m_parent; } }
	public List<Manager> Children { get { return m_children; } }

	// Methods
	public Manager() { }
	
	// Virtual Methods
	protected virtual void _Initialize(params object[] param) { }
	protected virtual void _Update(float dt) { }
	protected virtual void _Pause() { }
	protected virtual void _Unpause() { }
	protected virtual void _Dispose() { }
	protected virtual bool _HasInitialized() { return false; }

	public void SetParent(Manager parent)
	{
		if(parent == null)
			return;

		// The parent sets m_parent, so the link is made in one place.
		parent.AddChild(this);
	}

	public bool RemoveParent()
	{
		if(m_parent == null)
			return false;

		return m_parent.RemoveChild(this);
	}

	public void AddChild(Manager child)
	{
		if(child == null)
			return;

		// A child already under a parent leaves that parent's list first, so it is in one list only.
		if(child.m_parent != null)
			child.m_parent.RemoveChild(child);

		if(m_children == null)
			m_children = new List<Manager>();

		child.m_parent = this;
		m_children.Add(child);
	}

	public bool RemoveChild(Manager child)
	{
		if(child == null)
			return false;

		if(m_children == null)
			return false;

		if(!m_children.Contains(child))
			return false;

		child.m_parent = null;
		m_children.Remove(child);

		// An empty list is dropped, so every walk has to treat a null list as having no children.
		if(m_children.Count == 0)
			m_children = null;

		return true;
	}

	public void Initialize(params object[] param)
	{
		_Initialize(param);
	}

	public void Update(float dt)
	{
		_Update(dt);

		if(m_children == null)
			return;

		// The pass walks a copy, so children added during it wait until the next frame, and a child
		// removed here (or this manager disposed) is skipped without shifting the others.
		Manager[] children = m_children.ToArray();
		for(int i = 0; i < children.Length; ++i)
			if(children[i].m_parent == this)
				children[i].Update(dt);
	}

	/// <summary>
	/// Children are paused before this manager, and unpaused in the same order.
	/// </summary>
	public void Pause()
	{
		if(m_children != null)
			for(int i = 0; i < m_children.Count; ++i)
				m_children[i].Pause();

        _Pause();
	}

	public void Unpause()
	{
        if (m_children != null)
            for (int i = 0; i < m_children.Count; ++i)
				m_children[i].Unpause();

        _Unpause();
	}

	public void Dispose()
	{
		// This manager disposes itself before its children. Afterwards the tree is cut loose in
		// both directions.
		_Dispose();

		if(m_children != null)
		{
			for(int i = 0; i < m_children.Count; ++i)
			{
				m_children[i].Dispose();
			}
		}

		m_parent = null;
		m_children = null;
	}

	/// <summary>
	/// True only when this manager and every descendant report ready. The base class always reports
	/// false, so a plain Manager never counts as initialized.
	/// </summary>
	public bool HasInitialized()
	{
		if(_HasInitialized())
		{
			if(m_children != null)
			{
				for(int i = 0; i < m_children.Count; ++i)
					if(!m_children[i].HasInitialized())
						return false;
			}

			return true;
		}

		return false;
	}
}

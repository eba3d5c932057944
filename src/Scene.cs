/*
 * Scene is a Manager that owns a root GameObject named after itself, plus an animation manager and
 * a UI manager, all created when it initializes. Its sealed overrides of the Manager hooks only
 * forward to virtual scene hooks, so subclasses extend behaviour by overriding those hooks
 * instead. SceneManager drives each scene through three steps in order: LoadResources, then
 * HasLoadedResources polling, then Initialize.
 */
using UnityEngine;

public class Scene : Manager
{
    private GameObject m_root;
    private PRIRORA.Animation.AnimationManager m_animManager;
    private PRIRORA.UI.UIManager m_uiManager;
    
    public Scene()
    {
        
    }
    
    public UnityEngine.GameObject Root
    {
      get { return m_root; }
    }
    
    public PRIRORA.Animation.AnimationManager AnimationManager
    {
        get { return m_animManager; }
    }
    
    public PRIRORA.UI.UIManager UIManager
    {
        get { return m_uiManager; }
    }

    protected sealed override void _Initialize(params object[] param)
    {
        m_root = new GameObject(this.ToString());
        // Both managers exist before _InitializeScene runs, so a subclass can use AnimationManager
        // and UIManager from inside its own initialization.
        m_animManager = UtilityLib.CreateManager<PRIRORA.Animation.AnimationManager>(this);
        m_uiManager = UtilityLib.CreateManager<PRIRORA.UI.UIManager>(this);
        _InitializeScene(param);
    }

    protected sealed override bool _HasInitialized ()
    {
        return _HasInitializeScene();
    }

    protected sealed override void _Update (float dt)
    {
        _UpdateScene(dt);
    }

    protected sealed override void _Pause ()
    {
        _PauseScene();
    }

    protected sealed override void _Unpause ()
    {
        _UnpauseScene();
    }
    
    protected sealed override void _Dispose ()
    {
        UtilityLib.SafeDestroy(m_root);
        // The UI manager is not disposed here: it is a child, so Manager.Dispose disposes it after
        // this. The root is destroyed before subclass cleanup runs. A scene left while it still
        // loads was never initialized and has no animation manager.
        if (m_animManager != null)
            m_animManager.Dispose();
        _DisposeScene();
    }

    public virtual void LoadResources()
    {
        
    }

    /// <summary>
    /// By default a scene is ready as soon as the shared ResourceLoader reports that it has
    /// finished. This is the condition SceneManager polls while in its LOADING state.
    /// </summary>
    public virtual bool HasLoadedResources()
    {
        return ResourceLoader.HasFinishedLoading;
    }

    protected virtual void _InitializeScene(params object[] param)
    {

    }

    /// <summary>
    /// _HasInitialized reports only what this returns, so a scene that does not override it to
    /// return true never counts as initialized.
    /// </summary>
    protected virtual bool _HasInitializeScene()
    {
        return false;
    }

    protected virtual void _UpdateScene(float dt)
    {
        
    }

    protected virtual void _PauseScene()
    {

    }
    
    protected virtual void _UnpauseScene()
    {

    }

    protected virtual void _DisposeScene()
    {
        
    }

    public virtual void OnDeviceBackButtonPress()
    {
        
    }
}

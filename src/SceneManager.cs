/*
 * SceneManager keeps a stack of scenes as a parent chain and exposes itself through a static
 * Instance. SetCurrentSceneChild pauses the current scene and pushes a new child.
 * ReplaceCurrentScene swaps the top scene while keeping its parent, and ExitCurrentScene disposes
 * the top scene and resumes its parent. Every switch calls LoadResources first. If the
 * ResourceLoader has not finished, the manager shows a loading screen and waits in LOADING. It
 * then waits in INITIALIZING for the scene and for the transition animation. Only in RUNNING is
 * the scene updated each frame.
 */
using UnityEngine;

public class SceneManager : Manager
{
    // ==================================================
    // Private Types
    // ==================================================
    
    private enum State
    {
        LOADING = 0,
        INITIALIZING,
        RUNNING,
        
        Size
    }
    
    
    // ==================================================
    // Static Variables
    // ==================================================
    
    private static SceneManager s_instance = null;
    
    
    // ==================================================
    // Variables
    // ==================================================

    private bool m_hasInitialized;
    
    /// <summary>
    /// Parameters for Initialize are held here while the scene is loading, then handed over and
    /// cleared in _Update.
    /// </summary>
    private object[] m_parameters;
    [SerializeField]
    private Scene m_currScene;
    private int m_stackIndex;
    /// <summary>
    /// Size matches no case in _Update, so nothing runs until a scene switch sets a real state.
    /// _Initialize does that immediately.
    /// </summary>
    private State m_currState = State.Size;
    
    
    // ==================================================
    // Functions
    // ==================================================
    
    public SceneManager()
    {
        
    }
    
    public static SceneManager Instance
    {
        get { return s_instance; }
    }

    protected override void _Initialize(params object[] param)
    {
        // No scene exists yet, so the splash scene gets a null parent and m_stackIndex becomes 1.
        // s_instance is assigned only afterwards, so Instance is still null while the splash scene
        // loads or initializes here.
        SetCurrentSceneChild<SplashScene>();
        s_instance = this;
        m_hasInitialized = true;
    }
    
    protected override bool _HasInitialized()
    {
        return m_hasInitialized;
    }
    
    protected override void _Update(float dt)
    {
        switch(m_currState)
        {
            // 리소스 로딩중
            case State.LOADING:
                if(m_currScene.HasLoadedResources() == true)
                {
                    m_currScene.Initialize(m_parameters);
                    m_parameters = null;
                    m_currState = State.INITIALIZING;
                }
                break;
                
            // 씬 초기화중
            case State.INITIALIZING:
                // The splash scene skips the wait for the transition animation.
                if(m_currScene.HasInitialized() == true && (TransitionAnimationManager.HasFinishedAnimation == true || m_currScene is SplashScene))
                {
                    m_currState = State.RUNNING;
                }
                break;
                
            // 씬 실행중
            case State.RUNNING:
                _UpdateCurrentScene(dt);
                break;
        }
    }

    protected override void _Dispose()
    {
        // m_currScene 부터 부모 씬들까지 차례로 Dispose
        for (Manager manager = m_currScene; manager != null;)
        {
            // The parent is read before Dispose, so the walk up the chain does not depend on the
            // disposed scene's state.
            Manager nextManager = manager.Parent;
            manager.Dispose();
            manager = nextManager;
        }
        
        s_instance = null;
    }
    
    public Scene CurrentScene
    {
        get { return m_currScene; }
    }
    
    public int StackIndex
    {
        get { return m_stackIndex; }
    }

    private void _UpdateCurrentScene(float dt)
    {
        if(m_currScene == null)
        {
            return;
        }

        m_currScene.Update(dt);
        
        // 뒤로가기 키 (Back button on Android)
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            // The back button reaches the scene only in RUNNING, and only after that frame's
            // Update.
            m_currScene.OnDeviceBackButtonPress();
        }
    }
    
    // Scene 교체 (씬을 부모 씬에 포함시키지 않고 새롭게 씬을 만드는 경우)
    public void ReplaceCurrentScene<T>(params object[] param) where T : Scene, new()
    {
        T newScene = new T();
        
        if (m_currScene != newScene)
        {
            // 현재 씬이 있는 경우
            if(m_currScene != null)
            {
                // 신규 씬의 부모를 현재 씬의 부모로 지정해준다.
                newScene.SetParent(m_currScene.Parent);
                
                // 루트에 직속으로 등록되어있는 경우
                if(m_currScene.Parent != null && m_currScene.Parent.Children != null && m_currScene.Parent.Children.Contains(m_currScene))
                {
                    m_currScene.Parent.Children.Remove(m_currScene);
                }
                
                // 현재 씬을 파괴한다.
                m_currScene.Dispose();
            }
            
            // 새 씬으로 교체한다.
            m_currScene = newScene;
            
            // 리소스 로딩 시작
            m_currScene.LoadResources();
            // If loading has already finished, the scene initializes at once and no loading screen
            // is shown.
            if (ResourceLoader.HasFinishedLoading == true)
            {
                m_currScene.Initialize(param);
                m_currState = State.INITIALIZING;
            }
            else
            {
                m_currState = State.LOADING;
                TransitionAnimationManager.CreateLoadingScreen();
                m_parameters = param;
            }
        }
    }
    
    // 현재 씬을 부모로 하는 자식 씬을 만들어 전환
    public void SetCurrentSceneChild<T>(params object[] param) where T : Scene, new()
    {
        T newScene = new T();
        
        if (m_currScene != newScene)
        {
            if (m_currScene != null)
            {
                m_currScene.Pause();
            }

            // On the first push m_currScene is null, so the new scene becomes a root with no
            // parent.
            newScene.SetParent(m_currScene);
            
            m_currScene = newScene;
            
            m_currScene.LoadResources();
            if (ResourceLoader.HasFinishedLoading == true)
            {
                m_currScene.Initialize(param);
                m_currState = State.INITIALIZING;
            }
            else
            {
                m_currState = State.LOADING;
                TransitionAnimationManager.CreateLoadingScreen();
                m_parameters = param;
            }
            
            // Example: the splash scene sits at 1, pushing a child makes it 2, and
            // ExitCurrentScene brings it back to 1.
            m_stackIndex++;
        }
    }
    
    // 부모 씬 (진입 이전 신) 으로 돌아가기
    public void ExitCurrentScene()
    {
        // A scene with no parent, such as the splash scene, cannot be exited. Both checks stop
        // here without changing any state.
        if(m_currScene == null || m_stackIndex == 0)
        {
            return;
        }
        
        Scene parentScene = (Scene)m_currScene.Parent;
        if (parentScene == null)
        {
            return;
        }
        
        // The child is disposed before it is detached, then the parent resumes. A child left while
        // still loading takes its loading screen with it and hands back an already initialized
        // parent, which only waits to run again.
        m_currScene.Dispose();
        parentScene.RemoveChild(m_currScene);
        m_currScene = parentScene;
        if (m_currState == State.LOADING)
        {
            TransitionAnimationManager.CloseLoadingScreen();
            m_currState = State.INITIALIZING;
        }
        
        m_currScene.Unpause();
        
        m_stackIndex--;
    }
    
    // sceneIndex 에 해당하는 씬으로 이동 (종료별로 씬 인덱스 확인 요망)
    public void ExitToScene(int sceneIndex)
    {
        // sceneIndex must lie in [0, m_stackIndex). Example: with m_stackIndex 3 and sceneIndex 1,
        // exitCount is 2, so two exits bring the index to 1.
        if(sceneIndex >= m_stackIndex)
        {
            return;
        }
        
        if(sceneIndex < 0)
        {
            return;
        }
       
        int exitCount = m_stackIndex - sceneIndex;
        for(int i = 0; i < exitCount; ++i)
        {
            ExitCurrentScene();
        }
            
        // An exit that returned early, for example at a parentless scene, leaves m_stackIndex
        // above sceneIndex. That mismatch is what gets logged here.
        if(m_stackIndex != sceneIndex)
        {
            Debug.LogError("scene parent variable reference inconsistency error");
        }
        
        m_currScene.Unpause();
    }
}

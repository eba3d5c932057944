/*
 * Starts the game: _Initialize publishes this object through the static Instance, builds a
 * GameDatabase, creates a CharacterManager under itself and then builds one Cafe. Update, pause,
 * unpause and dispose do nothing, and _HasInitialized always reports true.
 */
using UnityEngine;

public class GameManager : Manager {

    private static GameManager m_instance = null;
    public static GameManager Instance {
        get {
            return m_instance;
        }
    }

    private GameDatabase m_database = null;
    public GameDatabase GetDatabase {
        get {
            return m_database;
        }
    }

    private Cafe m_cafe = null;
    public Cafe GetCafe {
        get {
            return m_cafe;
        }
    }

    private float m_currentTime = 0f;
    public float CurrentTime {
        get {
            return m_currentTime; 
        }
    }

    protected override bool _HasInitialized() {
        return true;
    }

    protected override void _Initialize(params object[] param) {
        // Instance stays null until this runs, and the database exists before the character
        // manager is created.
        m_instance = this;
        m_database = new GameDatabase();
        _InitializeManagers();
        _InitializeCafe();
    }

    protected override void _Update(float dt) {
    }

    protected override void _Pause() {}
    protected override void _Unpause() {}
    protected override void _Dispose() {}

    private void _InitializeManagers() {
        UtilityLib.CreateManager<CharacterManager>(this);
    }

    private void _InitializeCafe() {
        // A second call keeps the existing Cafe instead of building a new one.
        if(m_cafe == null) {
            m_cafe = new Cafe();
            m_cafe.Initialize();
        }
    }

    public void ResetManagers() {

    }
}

/*
 * Keeps one game coordinator alive across scenes. It caches the player, subtitle and background
 * objects, toggles pause with Escape, and performs scene changes. Every change first raises
 * OnChangeScene. A transition then freezes the player, sets the shared state to Loading and runs
 * TimedChangeScene. That coroutine raises OnChangingScene, loads the scene, waits, finds the new
 * scene's objects again through NewSceneSetup, reports the previous and current scene names
 * through OnCheckPlayerEntries, raises OnFinishedChangingScene and returns the state to Live.
 * Other scripts subscribe to its events and use its horizontal distance and direction helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wisdom.Default;
using Wisdom.Characters;
using static Wisdom.Default.DefaultReferences;
using UnityEngine.SceneManagement;
using TMPro;
namespace Wisdom.Core
{
    public class GameManagerScript : MonoBehaviour
    {
        #region Pre-Initiate
        /// <summary>
        /// Static, so it is one value shared by all code. It is set to Loading only for the length
        /// of a transition scene change.
        /// </summary>
        [SerializeField] public static GameState gameState = GameState.Live;
        public static ColorOption colorOption = ColorOption.grey;
        public enum ColorOption
        {
            white, 
            blue,
            clear,
            cyan,
            gray,
            green,
            grey,
            magenta,
            red,
            yellow,
            black,
        }
        public enum DestroyOnLoadScene
        {
            // Use this for filtering between which to destroy once the scene is switched
            Destroy,
            Keep
        }
        #endregion
        #region Calls
        public static GameManagerScript Instance;
        public GameObject Player;
        public PlayerController _Player;

        public GameObject subtitle;
        public SubtitleManagerScript _subtitle;


        // String of what command getting raised will be shown through UI
        public string command_output;

        // Camera Focus, Vector2 for X & Y position
        public Vector2 camera_focus;

        // Subtitle - Will appear on-screen
        public string subtitle_text;

        // Background
        public GameObject Background;

        // Game Settings
        #region Game Settings
        // Resolutions etc. will be found elsewhere
        [SerializeField] private bool isPaused;
        #endregion

        #region Scene History
        [SerializeField] public string currentScene;
        [SerializeField] public string prevScene;
        #endregion

        /// <summary>
        /// Set by the subtitle system while a dialogue runs. It is separate from the player's own
        /// freezeMovement flag, which pause and scene changes use.
        /// </summary>
        public bool freezePlayerMovement = false;

        #endregion
        #region Events handler
        public event Action<GameObject, string> OnInteraction;

        /// <summary>
        /// The flag says whether the change is animated. The three timers are passed through
        /// unchanged from ChangeScene.
        /// </summary>
        public delegate void TransitionHandler(bool isTransition, float enterTimer, float exitTimer, float waitTimer);
        public event TransitionHandler OnChangeScene;

        public event Action OnChangingScene;

        public delegate void SceneHistoryHandler(string lastScene, string currentScene);
        /// <summary>
        /// Receives the scene names as stored by NewSceneSetup: the scene being left, then the
        /// scene just entered.
        /// </summary>
        public event SceneHistoryHandler OnCheckPlayerEntries;
        
        public event Action OnFinishedChangingScene;

        public event Action<Vector3> OnMovePlayer;
        #endregion

        private void Awake()
        {
            // A second copy destroys its own GameObject, so the manager and its subscribers stay
            // with the first Instance.
            if (Instance == null)
                Instance = this;
            else
                Destroy(gameObject);

            // These lookups run once at start-up, so a "Subtitle" object and a Player-tagged
            // object must exist in the first scene. Otherwise the GetComponent calls below fail on
            // null.
            subtitle = GameObject.Find("Subtitle");
            Player = GameObject.FindGameObjectWithTag("Player");

            _subtitle = GameObject.Find("Subtitle").GetComponent<SubtitleManagerScript>();

            Background = GameObject.FindGameObjectWithTag("Background");
            Background = GameObject.Find("Background");
            _Player = Player.GetComponent<PlayerController>();

            // Keeping this object across LoadScene is what lets the TimedChangeScene coroutine
            // keep running after the old scene unloads.
            DontDestroyOnLoad(gameObject);
            currentScene = SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Finds the scene objects again after a load, because the references cached for the old
        /// scene no longer point at live objects. Unlike Awake, it finds Subtitle by tag.
        /// </summary>
        public void NewSceneSetup()
        {
            print("NewSceneSetup ");
            Player = GameObject.FindGameObjectWithTag("Player"); 
            subtitle = GameObject.FindGameObjectWithTag("Subtitle");

            _subtitle = subtitle.GetComponent<SubtitleManagerScript>();


            Background = GameObject.FindGameObjectWithTag("Background");
            Background = GameObject.Find("Background");

            _Player = Player.GetComponent<PlayerController>();
            print("New SceneSetup 2");

            // prevScene must be copied before currentScene is overwritten. For example, going from
            // "Forest" to "Town" leaves prevScene "Forest" and currentScene "Town".
            prevScene = currentScene;
            currentScene = SceneManager.GetActiveScene().name;

            print("New SceneSetup 3");
        }

        
        public void RaiseEvent_ItemInteraction(GameObject Called_on_object, string additional_args = null)
        {
            // The event is raised only when the object has a name. additional_args is passed on as
            // given and may be null.
            if (Called_on_object.name != null)
            {
                OnInteraction?.Invoke(Called_on_object, additional_args);
            }
            else
            {
                print("Failed to raise an ItemInteraction event from GameManagerScript itself / Null gameObject_name");
            }
        }

        /// <summary>
        /// Lets listeners react as for an instant scene change with zero timers, but no scene is
        /// loaded here.
        /// </summary>
        public void RaiseEvent_SilentChangeScene()
        {
            OnChangeScene?.Invoke(false, 0, 0, 0);
        } 

        

        /// <summary>
        /// Measures only along x, ignoring height. For example, positions (3, 5) and (-1, 0) give
        /// 4.
        /// </summary>
        public float FindDistance2D(GameObject me, GameObject them)
        { 
            // Returns value without any '-'
            return Mathf.Abs(me.transform.position.x - them.transform.position.x);
        }

        public float FindDistance2D(Transform me, Transform them)
        {
            // Returns value without any '-'
            return Mathf.Abs(me.position.x - them.position.x);
        }

        public float FindDistance2D(Vector3 me, Vector3 them)
        { 
            // Returns value without any '-'
            return Mathf.Abs(me.x - them.x);
        }

        #region Direction Assistant
        public int getDirection2D(GameObject me, GameObject them)
        { 
            // Returns 1 if 'me' is on the right side of 'them'
            // Returns -1 if to the left of 'them' or on the same spot

            // Note : Returned value can be used with a Negative/Positive positioning
            if (me.transform.position.x > them.transform.position.x)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same rule as the GameObject overload: a tie in x returns -1.
        /// </summary>
        public int getDirection2D(Transform me, Transform them)
        { 

            if (me.position.x > them.position.x)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same comparison on raw positions. For example, me.x 2 against them.x 5 gives -1.
        /// </summary>
        public int getDirection2D(Vector3 me, Vector3 them)
        { 

            if (me.x > them.x)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        #endregion
        

        void Update()
        {
            // Update still runs while timeScale is 0, so Escape can unpause as well as pause.
            if (Input.GetKeyDown("escape"))
            {
                if (isPaused == true)
                    Resume();
                else
                    Pause();
            }

        }

        #region Pause and Resume
        private void Pause()
        {
            _Player.freezeMovement = true;
            isPaused = true;
            MenuManagerScript.Instance.ShowPauseMenu();
            // Zero time scale also stalls WaitForSeconds coroutines, including dialogue and choice
            // delays, until Resume restores 1.
            Time.timeScale = 0f;
        }

        public void Resume()
        {
            _Player.freezeMovement = false;
            isPaused = false;
            MenuManagerScript.Instance.HidePauseMenu();
            Time.timeScale = 1f;
        }
        #endregion

        /// <summary>
        /// OnChangeScene fires before any loading in both branches. exitTimer is only forwarded to
        /// listeners. Without a transition the scene loads straight away, and NewSceneSetup is not
        /// run by this method.
        /// </summary>
        public void ChangeScene(string destinationSceneName, bool transition = false, float enterTimer = 0.25f, float exitTimer = 0.25f, float waitTimer = 1.5f)
        {
            OnChangeScene?.Invoke(transition, enterTimer, exitTimer, waitTimer);

            if (transition == true)
            {
                _Player.freezeMovement = true;
                gameState = GameState.Loading;
                StartCoroutine(TimedChangeScene(destinationSceneName, enterTimer, waitTimer));
            }
            else
            {
                SceneManager.LoadScene(destinationSceneName);
            }
        }

        /// <summary>
        /// Receives enterTimer as firstTimer and waitTimer as secondTimer. The first wait gives
        /// listeners time to play their enter effect before the load.
        /// </summary>
        private IEnumerator TimedChangeScene(string destinationSceneName, float firstTimer = 0f, float secondTimer = 0f)
        {
            yield return new WaitForSeconds(firstTimer);
            
            OnChangingScene?.Invoke();

            try
            {
                // The new scene becomes active on a later frame, so its objects can only be found
                // after the following wait.
                SceneManager.LoadScene(destinationSceneName);
            }
            catch(Exception error)
            {
                // A caught error is only printed. The coroutine goes on, and NewSceneSetup then
                // runs against whatever scene is active.
                print("[BREAK] Error has been occured while trying to change Scene, Reason : " + error.Message);
            }

            yield return new WaitForSeconds(secondTimer);
            NewSceneSetup();
            // Runs after NewSceneSetup so the names passed are the updated prevScene and
            // currentScene.
            OnCheckPlayerEntries?.Invoke(prevScene, currentScene);
            _Player.freezeMovement = true;

            OnFinishedChangingScene?.Invoke();
            gameState = GameState.Live;
        }


        /// <summary>
        /// Moves the cached Player directly, then tells listeners the new position.
        /// </summary>
        public void movePlayer(Vector3 pos)
        {
            Player.transform.position = pos;
            OnMovePlayer?.Invoke(pos);
        }

   }
}

/*
 * Holds the player's story position as a chapter/part/sub-part/step counter in gameSave and saves
 * it to or loads it from a JSON file. Each progress command changes the counters and then calls
 * RecheckGameRequirement, which raises OnUpdateGameSave so listeners can re-evaluate what the
 * current position unlocks. SaveGame and LoadGame are static and work through Instance, so an
 * instance must already be awake.
 */
using System;
using System.IO;
using UnityEngine;
using Wisdom.Default;
using Wisdom.Types;


namespace Wisdom.Core
{
    public class GameProgressManagerScript : DefaultReferences
    {
        public static GameProgressManagerScript Instance;

        public GameSave gameSave;

        #region Events
        public event Action OnUpdateGameSave;
        public event Action<GameSave> OnGameSave;
        public event Action<GameSave> OnGameLoad;
        #endregion

        #region init
        protected void Awake()
        {
            // A later copy destroys its GameObject, so the first Instance and its gameSave persist
            // across scenes.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        
            print("The GameSave is currently on : " + gameSave.Chapter + " / " + gameSave.Part + " / " + gameSave.Sub_Part + " / " + gameSave.Step);
            DontDestroyOnLoad(gameObject);
        }
        #endregion

        public void RecheckGameRequirement()
        {
            OnUpdateGameSave?.Invoke();
            print("gameSave has been updated, Currently on : " + gameSave.Chapter + " / " + gameSave.Part + " / " + gameSave.Sub_Part + " / " + gameSave.Step);
        }

        #region Commands

        // Progress Command 
        public void SetProgress(int _chapter = -1, int _part = -1, int _subpart = -1, int _step = -1)
        {
            // -1 means "leave unchanged". For example, SetProgress(_step: 3) on 2/1/0/5 gives
            // 2/1/0/3.
            if (_chapter != -1)
            {
                gameSave.Chapter = _chapter;
            }
            if (_part != -1)
            {
                gameSave.Part = _part;
            }
            if (_subpart != -1)
            {
                gameSave.Sub_Part = _subpart;
            }
            if (_step != -1)
            {
                gameSave.Step = _step;
            }
            RecheckGameRequirement();
        }

        // Progress Command
        public void NextChapter()
        {
            // Moving up a level resets every level below it. For example, 2/3/1/5 becomes 3/0/0/0.
            gameSave.Chapter++;
            gameSave.Part = 0;
            gameSave.Sub_Part = 0;
            gameSave.Step = 0;
            RecheckGameRequirement();
        }

        // Progress Command
        public void NextPart()
        {
            // Keeps the chapter and resets the lower levels. For example, 2/3/1/5 becomes 2/4/0/0.
            gameSave.Part++;
            gameSave.Sub_Part = 0;
            gameSave.Step = 0;
            RecheckGameRequirement();
        }

        // Progress Command
        public void NextSub_Part()
        {
            // For example, 2/3/1/5 becomes 2/3/2/0.
            gameSave.Sub_Part++;
            gameSave.Step = 0;
            RecheckGameRequirement();
        }

        // Progress Command
        public void NextStep()
        {
            gameSave.Step++;
            RecheckGameRequirement();
        }
        #endregion

        #region Save / Load Methods
        public static void SaveGame(GameSave gameSave)
        {
            // The file lives in Unity's per-user persistent data folder under a fixed name, so
            // each save overwrites the previous one.
            string path = Application.persistentDataPath + "/GameData.ws";

            // extra 'Something to save' feature, For UI stuff perhaps
            Instance.OnGameSave?.Invoke(Instance.gameSave);

            // The file gets the passed gameSave, while the OnGameSave event above received
            // Instance.gameSave. The event fires before the write.
            File.WriteAllText(path, JsonUtility.ToJson(gameSave));
        }

        public static void LoadGame()
        {
            string path = Application.persistentDataPath + "/GameData.ws";
            if (File.Exists(path))
            {
                GameSave loadedSave = JsonUtility.FromJson<GameSave>(File.ReadAllText(path));
                // Listeners get the loaded save while Instance.gameSave still holds the old one,
                // so they can compare the two before it is replaced.
                Instance.OnGameLoad?.Invoke(loadedSave);
                Instance.gameSave = loadedSave;
            }
            else
            {
                // With no file, the error is logged and the current progress is left unchanged.
                Debug.LogError("Save file not found in " + path);
            }
        }
        #endregion
     }
}

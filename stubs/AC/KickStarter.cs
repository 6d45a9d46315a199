// Stand-in for the adventure framework (namespace AC): KickStarter and its managers, variables,
// the save system and events. Not the framework: the members the game's scripts call, each
// keeping or changing the state it names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace AC
{
    public enum GameState { Normal, Cutscene, DialogOptions, Paused }
    public enum SoundType { SFX, Music, Other, Speech }
    public enum InputMethod { MouseAndKeyboard, KeyboardOrController, TouchScreen }
    public enum DragState { None, Player, Inventory, Menu, _Camera }
    public enum CharDirection { Up, Down, Left, Right, UpLeft, DownLeft, UpRight, DownRight }
    public enum CameraShakeEffect { Translate, Rotate, UpDownSlowly }

    public static class KickStarter
    {
        /// <summary>
        /// In this stub, the player is any Player found in the loaded objects. In the framework, it
        /// is the player the framework has made active.
        /// </summary>
        public static Player player => Object.FindObjectOfType<Player>();
        public static LocalVariables localVariables => Object.FindObjectOfType<LocalVariables>();
        public static StateHandler stateHandler;
        public static Options options;
        public static SceneChanger sceneChanger;
        public static SaveSystem saveSystem;
        public static LevelStorage levelStorage;
        public static RuntimeInventory runtimeInventory;
        public static RuntimeVariables runtimeVariables;
        public static SettingsManager settingsManager;
        public static VariablesManager variablesManager;
        public static CursorManager cursorManager;
        public static PlayerInput playerInput;
        public static PlayerInteraction playerInteraction;

        /// <summary>Whether the framework runs (TurnOnAC) or is switched off (TurnOffAC).</summary>
        public static bool isACOn { get; private set; }

        public static void TurnOnAC() { isACOn = true; Debug.Log("AC turned on"); }
        public static void TurnOffAC() { isACOn = false; Debug.Log("AC turned off"); }

        /// <summary>Makes the given player the active one again, halted where it stands.</summary>
        public static void ResetPlayer(Player playerToReset, int playerID, bool resetReferences, Quaternion rotation, bool keepInventory, bool deleteInstance)
        {
            if (playerToReset) { playerToReset.Halt(); playerToReset.transform.localRotation = rotation; }
            Debug.Log("Player " + playerID + " reset");
        }

        internal static void Reset()
        {
            stateHandler = new StateHandler();
            options = new Options();
            sceneChanger = new SceneChanger();
            saveSystem = new SaveSystem();
            levelStorage = new LevelStorage();
            runtimeInventory = new RuntimeInventory();
            runtimeVariables = new RuntimeVariables();
            settingsManager = new SettingsManager();
            variablesManager = new VariablesManager();
            cursorManager = new CursorManager();
            playerInput = new PlayerInput();
            playerInteraction = new PlayerInteraction();
            isACOn = true;
            EventManager.OnFinishSaving = null;
            PlayerMenus.menus.Clear();
        }
    }

    public class StateHandler
    {
        public GameState gameState = GameState.Normal;
        /// <summary>The global OnStart cutscene may run unless a cutscene is already running.</summary>
        public bool CanGlobalOnStart() => gameState != GameState.Cutscene;
    }

    public class Options
    {
        public readonly Dictionary<SoundType, float> volumes = new Dictionary<SoundType, float>();
        public void SetVolume(SoundType soundType, float volume) => volumes[soundType] = volume;
    }

    public class SceneInfo
    {
        public string name;
        public int number;
        public SceneInfo(string name, int number) { this.name = name; this.number = number; }
    }

    public class SceneChanger
    {
        /// <summary>
        /// In this stub, the scene is loaded by name alone, ignoring saveRoomData and forceReload,
        /// and nothing is stored in LevelStorage. The framework stores the current scene's data
        /// first when saveRoomData is true.
        /// </summary>
        public void ChangeScene(SceneInfo nextSceneInfo, bool saveRoomData, bool forceReload = false) => SceneManager.LoadScene(nextSceneInfo.name);
    }

    public class GVar
    {
        public int id;
        public int val;
        public GVar(int id, int val = 0) { this.id = id; this.val = val; }
    }

    /// <summary>The global variables' defaults, as set in the framework's editor.</summary>
    public class VariablesManager
    {
        public List<GVar> vars = new List<GVar>();
        public GVar GetVariable(int id) => vars.FirstOrDefault(v => v.id == id);
    }

    /// <summary>The global variables' values at run time.</summary>
    public class RuntimeVariables
    {
        public Dictionary<int, int> globalVars = new Dictionary<int, int>();
        public void OnStart() => globalVars = KickStarter.variablesManager.vars.ToDictionary(v => v.id, v => v.val);
    }

    public static class GlobalVariables
    {
        public static bool GetBooleanValue(int id, bool synchronise = true) => KickStarter.runtimeVariables.globalVars.TryGetValue(id, out int value) && value == 1;
        public static void SetBooleanValue(int id, bool value, bool synchronise = true) => KickStarter.runtimeVariables.globalVars[id] = value ? 1 : 0;
    }

    /// <summary>A scene's local variables, by index.</summary>
    public class LocalVariables : MonoBehaviour
    {
        public List<GVar> localVars = new List<GVar>();
    }

    public static class EventManager
    {
        public static Action OnFinishSaving;
    }

    /// <summary>Saves the global variables and the scene's name to a slot file in persistentDataPath.</summary>
    public class SaveSystem
    {
        public string loadedData;

        public static string GetSaveFilename(int saveID) => Path.Combine(Application.persistentDataPath, Application.productName + "_" + saveID + "_0.save");

        public static void SaveGame(int saveID, bool overwriteIfExists = true, string label = "")
        {
            var lines = new[] { SceneManager.GetActiveScene().name }.Concat(KickStarter.runtimeVariables.globalVars.Select(v => v.Key + "=" + v.Value));
            File.WriteAllLines(GetSaveFilename(saveID), lines);
            Debug.Log("Saved game to slot " + saveID);
            EventManager.OnFinishSaving?.Invoke();
        }

        public static void LoadGame(int saveID)
        {
            string[] lines = File.ReadAllLines(GetSaveFilename(saveID));
            KickStarter.saveSystem.loadedData = string.Join("\n", lines);
            KickStarter.runtimeVariables.globalVars = lines.Skip(1).Select(l => l.Split('=')).ToDictionary(p => int.Parse(p[0]), p => int.Parse(p[1]));
            Debug.Log("Loaded game from slot " + saveID);
            SceneManager.LoadScene(lines[0]);
        }

        public void ClearAllData() => loadedData = null;
    }

    /// <summary>Each scene's stored object data, by scene name.</summary>
    public class LevelStorage
    {
        public Dictionary<string, string> allLevelData = new Dictionary<string, string>();
        public void ClearAllLevelData() => allLevelData.Clear();
    }

    public class InvItem { public string label; }

    public class RuntimeInventory
    {
        public List<InvItem> localItems = new List<InvItem>();
        public InvItem selectedItem;

        public void OnStart()
        {
            localItems.Clear();
            selectedItem = null;
        }
    }

    public class SettingsManager
    {
        public InputMethod inputMethod = InputMethod.MouseAndKeyboard;
        public Player GetDefaultPlayer() => KickStarter.player;
        public int GetDefaultPlayerID() => 0;
    }

    public class CursorIcon { public float size = 0.04f; }

    public class CursorManager
    {
        public CursorIcon walkIcon = new CursorIcon(), waitIcon = new CursorIcon();
    }

    public class PlayerInput
    {
        public DragState dragState = DragState.None;
        public DragState GetDragState() => dragState;
        public Vector2 GetMousePosition() => Input.mousePosition;
    }

    public class PlayerInteraction
    {
        /// <summary>The stand-in's player walks only where it is sent, so there is no hotspot walk to stop.</summary>
        public void StopMovingToHotspot() { }
    }
}

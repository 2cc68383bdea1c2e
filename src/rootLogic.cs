/*
 * Runs the viewer's main loop. At startup it caps the frame rate, turns off Unity logging,
 * initializes the shared BoosterManager, opens the BoosterConnection and caches five named
 * materials from Resources. These are static, so the bone and frame-counter scripts reach the same
 * instances through this class. Each LateUpdate advances the manager, processes the connection and
 * applies every queued text command. Outside the editor, the first Update moves the window to the
 * bottom-right of the screen.
 */
using Booster;
using UnityEngine;
using System;
using System.Runtime.InteropServices;        // required for DLLImport    
using UnityEngine.UI;

public class rootLogic : MonoBehaviour
{

    #region Script Variables
    /// <summary>
    /// Created when the class loads rather than in Start, so other components' Start methods find a
    /// non-null instance whatever order Unity runs them in.
    /// </summary>
    public static BoosterManager BoosterManager = new BoosterManager();
    public static BoosterConnection BoosterConnection = new BoosterConnection();
    /// <summary>
    /// Each material field is set in Start by name and stays null if no matching material is
    /// loaded.
    /// </summary>
    public static Material RedMaterial = null;
    public static Material YellowMaterial = null;
    public static Material OrangeMaterial = null;
    public static Material GreenMaterial = null;
    public static Material BlueMaterial = null;

    protected UnityEngine.Object[] Materials;

    [DllImport("user32.dll")]
    static extern bool SetWindowPos(IntPtr hwnd, Int32 hWndInsertAfter, Int32 x, Int32 Y,
        Int32 cx, Int32 cy, Int32 wFlags);

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(System.String className, System.String windowName);

    /// <summary>
    /// Set after the first placement so PlaceWindow runs at most once per run.
    /// </summary>
    protected bool HasPlacedWindow = false;
    #endregion

    #region Helpers
    protected BoosterTransformHelper Helper = new BoosterTransformHelper();

    #endregion

    #region Startup
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 30;
        UnityEngine.Debug.unityLogger.logEnabled = false;
        BoosterManager.Initialize();
        BoosterConnection.OpenConnection();

        // Matching is by exact name; if several loaded materials share a name, the last one in the
        // array wins.
        Materials = Resources.LoadAll("Materials", typeof(Material));
        if ((Materials != null) && (Materials.Length > 0))
        {
            for (int materialIndex = 0; materialIndex < Materials.Length; ++materialIndex)
            {
                var materialObj = Materials[materialIndex] as Material;
                if (materialObj != null)
                {
                    if (materialObj.name.Equals("RedMaterial"))
                    {
                        RedMaterial = materialObj;
                    }
                    if (materialObj.name.Equals("YellowMaterial"))
                    {
                        YellowMaterial = materialObj;
                    }
                    if (materialObj.name.Equals("OrangeMaterial"))
                    {
                        OrangeMaterial = materialObj;
                    }
                    if (materialObj.name.Equals("GreenMaterial"))
                    {
                        GreenMaterial = materialObj;
                    }
                    if (materialObj.name.Equals("BlueMaterial"))
                    {
                        BlueMaterial = materialObj;
                    }
                }
            }
        }

    }

    private void Update()
    {
        // The editor's own window is left alone; only a player build is moved.
        if (!Application.isEditor && !HasPlacedWindow)
        {
            PlaceWindow();
            HasPlacedWindow = true;
        }
    }
    #endregion

    #region Interaction
    // Update is called once per frame
    void LateUpdate()
    {
        BoosterManager.Update(true);

        BoosterConnection.Process();
        string receivedString;

        // Drains every message queued by Process, reading until ReadMessage returns false.
        while (BoosterConnection.ReadMessage(out receivedString))
        {
            var seperator = new char[] { ' ' };
            // RemoveEmptyEntries lets repeated spaces separate tokens, so "SetJointLevel  pelvis
            // 3" still gives three tokens.
            var tokens = receivedString.Split(seperator, System.StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length > 0)
            {
                // Unknown commands and commands with too few tokens are ignored without error.
                if (tokens[0].CompareTo("quat") == 0)
                {
                    if (tokens.Length > 1)
                    {
                        var boosterFrame = BoosterManager.ParseQuaternion(tokens[1]);
                        BoosterManager.Animation.SetBoosterQuaternionFrame(boosterFrame);
                    }
                }
                else if (tokens[0].CompareTo("SetJointLevel") == 0)
                {
                    var level = 0;
                    if (tokens.Length > 2)
                    {
                        var name = tokens[1];
                        // A non-integer level skips the call, so the manager is not told about
                        // that joint.
                        if (int.TryParse(tokens[2], out level))
                        {
                            BoosterManager.SetJointColorLevel(name, level);
                        }
                    }
                }
                else if (tokens[0].CompareTo("ClearJoints") == 0)
                {
                    BoosterManager.ClearJointColorLevels();
                }
            }
        }
    }
    #endregion

    #region Utilities
    private void PlaceWindow()
    {
        var displayResolution = Screen.currentResolution;

        // On a 1920x1080 display the window is 640x540, placed at x=1920-640-8=1272 and
        // y=1080-540-48=492.
        var windowWidth = (displayResolution.width / 3);
        var windowHeight = (displayResolution.height / 2);
        var windowMargin = 8;
        var windowTitleBar = 48;
        var windowXpos = (displayResolution.width - windowWidth- windowMargin);
        var windowYpos = (displayResolution.height - windowHeight - windowTitleBar);

        // Looks the window up by its title only, with no class name.
        System.IntPtr hwnd = FindWindow(null, "Character Viewer");
        SetWindowPos(hwnd, 0, windowXpos, windowYpos, windowWidth, windowHeight, 0);
    }

    #endregion

}

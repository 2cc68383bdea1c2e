/*
 * Drives the built scene frame by frame against a loopback listener, with xUnit making a new
 * instance per test. The constructor resets rootLogic's static manager and connection and rebuilds
 * the scene. Dispose closes the connection, the accepted socket and the listener so the port is
 * free for the next test. Frames returns the instance so reads can chain, and Send waits until
 * ConnectText counts the message as read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Booster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the example's scene through the stand-in's frame loop, with the test's own listener on
/// 127.0.0.1:8888 as the pose server.
/// </summary>
public class ViewerTests : IDisposable
{
    protected TcpListener Server = new TcpListener(IPAddress.Loopback, 8888);
    protected Socket PoseServer;
    /// <summary>
    /// This count matches the "Reading Message n" text that Send waits for.
    /// </summary>
    protected int MessagesSent = 0;

    public ViewerTests()
    {
        rootLogic.BoosterManager = new BoosterManager();
        rootLogic.BoosterConnection = new BoosterConnection();
        Scene.Build();
    }

    public void Dispose()
    {
        rootLogic.BoosterConnection.CloseConnection();
        PoseServer?.Dispose();
        Server.Stop();
    }

    [Fact]
    public void StartFindsTheMaterialsAndLoadsTheRecording()
    {
        // Materials are nulled first, so the names below prove that the first frame's Start set
        // them.
        rootLogic.RedMaterial = rootLogic.YellowMaterial = rootLogic.OrangeMaterial = rootLogic.GreenMaterial = rootLogic.BlueMaterial = null;
        Frames(1);
        var materials = new[] { rootLogic.RedMaterial, rootLogic.YellowMaterial, rootLogic.OrangeMaterial, rootLogic.GreenMaterial, rootLogic.BlueMaterial };
        Assert.Equal(new[] { "RedMaterial", "YellowMaterial", "OrangeMaterial", "GreenMaterial", "BlueMaterial" }, materials.Select(material => material?.name));
        Assert.Equal(7, rootLogic.BoosterManager.Animation.NumFrames);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void PlaybackCountsThroughTheRecordingAndWraps()
    {
        // The first frame already shows 1. After frame 6 of the seven-frame recording, the count
        // wraps to 0.
        var shown = Enumerable.Range(0, 9).Select(frame => Frames(1).Label("FrameText")).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 0, 1, 2 }.Select(frame => "Frame " + frame), shown);
        Assert.NotEqual(Angles("LeftShoulder"), Frames(1).Angles("LeftShoulder"));
    }

    [Fact]
    public void ConnectTextCountsAttemptsUntilTheServerListens()
    {
        Assert.Equal("Attempting Connection 1 Time(s)", Frames(1).Label("ConnectText"));
        Server.Start();
        var clock = Stopwatch.StartNew();
        // Retries come on later frames, so a frame runs every 20 ms until the viewer connects or
        // six seconds pass.
        while (Label("ConnectText") != "Connected Successfully" && clock.Elapsed.TotalSeconds < 6)
        {
            Thread.Sleep(20);
            Frames(1);
        }
        Assert.Equal("Connected Successfully", Label("ConnectText"));

        // The server drops the connection, then the viewer connects again.
        Server.AcceptSocket().Close();
        // This gives the close time to reach the viewer before the next frame checks it.
        Thread.Sleep(100);
        Assert.Equal("Lost Connection", Frames(1).Label("ConnectText"));
        clock.Restart();
        while (Label("ConnectText") != "Connected Successfully" && clock.Elapsed.TotalSeconds < 6)
        {
            Thread.Sleep(20);
            Frames(1);
        }
        Assert.Equal("Connected Successfully", Label("ConnectText"));
        // The reconnected socket is kept so Dispose closes it, and ClearJoints shows that messages
        // are read on it.
        PoseServer = Server.AcceptSocket();
        Send("ClearJoints");
    }

    [Fact]
    public void DragOrbitsTheCameraAndHoldsThePitch()
    {
        var camera = GameObject.Find("Main Camera").transform;
        try
        {
            Frames(1);
            Assert.Equal(-0.2f, camera.position.x, 0.01f);
            Assert.Equal(3.5f, camera.position.z, 0.01f);
            Input.SetMouse(true, 1f, 0f);
            Assert.Equal(188f, Frames(1).Angles("Main Camera").y, 0.01f);
            Input.SetMouse(true, 0f, 100f);
            Assert.Equal(70f, Frames(1).Angles("Main Camera").x, 0.01f);
            Input.SetMouse(true, 0f, -100f);
            // Large Y drags stop at pitch 70 and at 280, which is -80 wrapped into 0..360 by
            // eulerAngles.
            Assert.Equal(280f, Frames(1).Angles("Main Camera").x, 0.01f);
            Input.SetMouse(false, 1f, 1f);
            // With the button up, the axes are ignored and the pitch stays put.
            Assert.Equal(280f, Frames(1).Angles("Main Camera").x, 0.01f);
        }
        finally
        {
            // Input is static, so the mouse is released even when an assert fails.
            Input.SetMouse(false, 0f, 0f);
        }
    }

    [Fact]
    public void FramesAreJoinedAcrossWritesAndTextBetweenThemIsSkipped()
    {
        var connection = Connect(new BoosterConnection());
        Assert.Empty(Write(connection, "x<$Begin>quat 1,"));
        var messages = Write(connection, "2<$End>\n<$End><$Begin>ClearJoints<$End><$Begin><$End>\n<$Begin>SetJointLevel relbow 2<$End>\n");
        // Text before <$Begin>, a stray <$End>, newlines and an empty frame yield nothing, and the
        // frame split over two writes comes out whole.
        Assert.Equal(new[] { "quat 1,2", "ClearJoints", "SetJointLevel relbow 2" }, messages);
    }

    [Fact]
    public void QuatHoldsThePoseUntilAShortFrame()
    {
        Connect();
        Send("quat 0,0,0.7071068,0.7071068:" + string.Join(":", Enumerable.Repeat("0,0,0,1", 5)));
        Assert.Equal(270f, Angles("Pelvis").y, 0.1f);
        // A 90-degree turn about z on the pelvis channel shows as yaw 270 on Pelvis and on the
        // unparented LeftThigh alike.
        Assert.Equal(270f, Angles("LeftThigh").y, 0.1f);
        var held = Label("FrameText");
        Send("quat");
        Assert.Equal(held, Frames(2).Label("FrameText"));
        Assert.Equal(270f, Angles("Pelvis").y, 0.1f);
        Send("quat 0,0,0,1");
        // A bare "quat" keeps the held pose and freezes FrameText over two frames, while a
        // one-item frame lets playback move on.
        Assert.NotEqual(held, Frames(1).Label("FrameText"));
    }

    [Fact]
    public void SetJointLevelTintsTheNamedBone()
    {
        Connect();
        Send("SetJointLevel LSHOULDER 1");
        Send("SetJointLevel lelbow 2");
        Send("SetJointLevel RShoulder 3");
        Send("SetJointLevel pelvis 1");
        Send("SetJointLevel relbow 3");
        Send("SetJointLevel relbow 0");
        Send("SetJointLevel rshoulder high");
        Send("SetJointLevel lelbow");
        Send("SetJointLevel knee 2");
        var expected = new[] { "Default", "YellowMaterial", "YellowMaterial", "OrangeMaterial", "RedMaterial", "Default", "Default", "Default" };
        // Names match in any case. Levels 1, 2 and 3 give yellow, orange and red, and 0 gives
        // Default. The Pelvis bone itself stays Default, and a non-number or missing level, or the
        // unknown "knee", changes nothing.
        Assert.Equal(expected, Scene.Bones.Select(MaterialName));
    }

    [Fact]
    public void ClearJointsRestoresEveryBone()
    {
        Connect();
        Send("SetJointLevel lshoulder 3");
        Send("SetJointLevel pelvis 2");
        Assert.Equal("RedMaterial", MaterialName("LeftShoulder"));
        Send("ClearJoints");
        Assert.All(Scene.Bones, bone => Assert.Equal("Default", MaterialName(bone)));
    }

    [Fact]
    public void SendMessageReachesTheServerAndCloseConnectionSaysSo()
    {
        var connection = Connect(new BoosterConnection());
        connection.SendMessage("hello");
        var received = new byte[64];
        // Outgoing text is framed with the same markers, in ASCII and with no newline.
        Assert.Equal("<$Begin>hello<$End>", Encoding.ASCII.GetString(received, 0, PoseServer.Receive(received)));
        connection.CloseConnection();
        Assert.Equal("Connection Closed", Label("ConnectText"));
    }

    [Fact]
    public void OpenTestConnectionFeedsItsOwnListener()
    {
        var connection = new SelfFedConnection();
        // The connection listens on its own and connects to itself. Process is polled for up to
        // two seconds until the ping arrives unwrapped.
        Assert.True(connection.OpenTestConnection());
        connection.SendMessage("ping");
        var clock = Stopwatch.StartNew();
        while (connection.Received.Count == 0 && clock.Elapsed.TotalSeconds < 2)
        {
            Thread.Sleep(20);
            connection.Process();
        }
        connection.CloseConnection();
        Assert.Equal(new[] { "ping" }, connection.Received);
    }

    /// <summary>
    /// Starts the server before the first frame, so that rootLogic connects in Start.
    /// </summary>
    protected void Connect()
    {
        Server.Start();
        Frames(1);
        // AcceptSocket blocks until rootLogic's Start has connected.
        PoseServer = Server.AcceptSocket();
    }

    /// <summary>
    /// Sends one framed message, runs frames until rootLogic has read it, then one more so that the
    /// bones show it.
    /// </summary>
    protected BoosterConnection Connect(BoosterConnection connection)
    {
        Server.Start();
        // Asserts that the connection opened, then takes its server-side socket.
        Assert.True(connection.OpenConnection());
        PoseServer = Server.AcceptSocket();
        return connection;
    }

    protected void Send(string message)
    {
        PoseServer.Send(Encoding.ASCII.GetBytes("<$Begin>" + message + "<$End>\n"));
        MessagesSent++;
        var clock = Stopwatch.StartNew();
        // Polls for up to two seconds until ConnectText counts this message, then runs one more
        // frame so the bones show it.
        while (Label("ConnectText") != "Reading Message " + MessagesSent && clock.Elapsed.TotalSeconds < 2)
        {
            Thread.Sleep(5);
            Frames(1);
        }
        Assert.Equal("Reading Message " + MessagesSent, Frames(1).Label("ConnectText"));
    }

    protected List<string> Write(BoosterConnection connection, string text)
    {
        PoseServer.Send(Encoding.ASCII.GetBytes(text));
        // The bytes go out unframed. The 100 ms wait lets them arrive before Process reads the
        // socket, and then ReadMessage drains every complete message.
        Thread.Sleep(100);
        connection.Process();
        var messages = new List<string>();
        string message;
        while (connection.ReadMessage(out message))
        {
            messages.Add(message);
        }
        return messages;
    }

    protected ViewerTests Frames(int count)
    {
        for (int frame = 0; frame < count; ++frame)
        {
            FrameLoop.RunFrame();
        }
        return this;
    }

    protected string Label(string name)
    {
        // The Canvas/ path makes Find match only a label under the canvas.
        return GameObject.Find("Canvas/" + name).GetComponent<Text>().text;
    }

    protected string MaterialName(string bone)
    {
        return GameObject.Find(bone).GetComponent<Renderer>().material?.name;
    }

    protected Vector3 Angles(string name)
    {
        return GameObject.Find(name).transform.eulerAngles;
    }
}

/// <summary>
/// Shows what the connection's own listener has received.
/// </summary>
public class SelfFedConnection : BoosterConnection
{
    public List<string> Received
    {
        get { return ServerMessages; }
    }
}

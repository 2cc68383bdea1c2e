using System;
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
        while (Label("ConnectText") != "Connected Successfully" && clock.Elapsed.TotalSeconds < 6)
        {
            Thread.Sleep(20);
            Frames(1);
        }
        Assert.Equal("Connected Successfully", Label("ConnectText"));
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
            Assert.Equal(280f, Frames(1).Angles("Main Camera").x, 0.01f);
            Input.SetMouse(false, 1f, 1f);
            Assert.Equal(280f, Frames(1).Angles("Main Camera").x, 0.01f);
        }
        finally
        {
            Input.SetMouse(false, 0f, 0f);
        }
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
        return GameObject.Find("Canvas/" + name).GetComponent<Text>().text;
    }

    protected Vector3 Angles(string name)
    {
        return GameObject.Find(name).transform.eulerAngles;
    }
}

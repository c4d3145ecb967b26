using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene; the engine stand-in is static, so tests run one at a time.
public abstract class SceneTest : IDisposable
{
	// Fetches go to a closed port on this machine unless a LocalServer answers them.
	internal static readonly IWebProxy NoNetwork = new WebProxy("http://127.0.0.1:9");

	protected SceneTest()
	{
		Engine.Reset();
		HttpClient.DefaultProxy = NoNetwork;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
	}

	// Scene objects are built inactive and switched on once their fields are set, as a loaded scene is.
	protected static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActiveRecursively(false);
		go.transform.parent = parent;
		return go;
	}

	protected static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	protected static void Frames(int count, float deltaTime = 0.02f)
	{
		for (int i = 0; i < count; i++) Engine.Step(deltaTime);
	}

	// Runs frames until the condition holds, for work that waits on the network.
	protected static void Until(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(15);
		while (!condition() && DateTime.Now < end)
		{
			Engine.Step();
			Thread.Sleep(5);
		}
		Assert.True(condition(), "condition not reached");
	}

	static readonly TextWriter console = Console.Out;

	// What the game prints from now on; Dispose gives the console back.
	protected static StringWriter CaptureOutput()
	{
		StringWriter captured = new StringWriter();
		Console.SetOut(captured);
		return captured;
	}

	protected static GameController Controller() { return Add<GameController>("GameController"); }

	// The main camera, looking along -x from the side, so world z runs to the right on screen.
	protected static Camera SideCamera(Vector3 position)
	{
		Camera camera = Add<Camera>("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = position;
		camera.transform.eulerAngles = new Vector3(0, -90, 0);
		return camera;
	}
}

// A small HTTP server on 127.0.0.1, reached as the proxy for the game's fixed .example addresses.
// It answers each path from its table and 404 otherwise.
public sealed class LocalServer : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

	public LocalServer()
	{
		listener.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run(Serve);
	}

	public LocalServer With(string path, string text) { return With(path, Encoding.UTF8.GetBytes(text)); }

	public LocalServer With(string path, byte[] body)
	{
		lock (files) files[path] = body;
		return this;
	}

	async Task Serve()
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream);
				string requestLine = await reader.ReadLineAsync();
				while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
				string path = new Uri(requestLine.Split(' ')[1]).AbsolutePath;
				byte[] body;
				bool found;
				lock (files) found = files.TryGetValue(path, out body);
				body = body ?? new byte[0];
				string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
				await stream.WriteAsync(body);
			}
		}
	}

	public void Dispose()
	{
		listener.Stop();
		HttpClient.DefaultProxy = SceneTest.NoNetwork;
	}
}

/*
 * Covers start-up: the bootstrap scene reading its configs and loading the game, and configs saved
 * to the profile folder overriding the shipped ones. It also covers a remote config fetched by
 * channel and country from a local HTTP server, and how config dictionaries fill in missing keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Lanroro;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootstrapReadsTheConfigsAndLoadsTheGame()
	{
		Program.Start("skypay");
		Assert.True(Common.configsInitialized);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("lanroro", Common.channel);
		Assert.Equal("http://127.0.0.1:8765", Common.config.server);
		Assert.Equal("chartboost-app-id", ChartBoostManager.Instance.content["app_id"]);
		Assert.Contains("[ChartBoost] session started", Output);
		Assert.Equal(Bird.BirdStatus.model, Bird.status);
		Assert.NotNull(GameObject.Find("SkyPay"));
	}

	[Fact]
	public void ASceneOpenedFirstGoesToTheBootstrapAndBack()
	{
		// Level 1 is opened before the bootstrap has run. LoadConfigs(0) must then read the
		// configs, come back to level 1 and remember it as preLevel.
		Engine.scenes.Add(Scenes.Bootstrap);
		Engine.scenes.Add(Scenes.Game);
		Application.LoadLevel(1);
		Frames(2);
		ConfigsBootstrapper.LoadConfigs(0);
		Assert.True(Until(() => Common.configsInitialized && Application.loadedLevel == 1));
		Assert.Equal(1, ConfigsBootstrapper.preLevel);
		// Once the configs are read, a second call stays on level 1.
		ConfigsBootstrapper.LoadConfigs(0);
		Frames(2);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void AConfigThatCanNotBeReadQuits()
	{
		Program.Start("skypay");
		var go = new GameObject("broken");
		// The object is inactive while configName is set, so the component wakes with the missing
		// name when the object is activated.
		go.SetActive(false);
		go.AddComponent<Common>().configName = "missing";
		go.SetActive(true);
		Frames(1);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void APersistedConfigWins()
	{
		Common.SavePersistConfig("common", "{\"server\": \"http://127.0.0.1:9\", \"identifier\": \"x\", \"version\": 2}");
		Program.Start("skypay");
		Assert.Equal("http://127.0.0.1:9", Common.config.server);
		Assert.Equal(2, Common.config.version);
	}

	[Fact]
	public void AConfigOfTheChannelAndCountryIsFetchedAndUsedAtTheNextStart()
	{
		// Binding port 0 lets the system pick a free port, which is then released for the
		// HttpListener.
		var port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		var host = "127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
		port.Stop();
		var server = new HttpListener();
		server.Prefixes.Add("http://" + host + "/");
		server.Start();
		var requested = new List<string>();
		var answers = new Dictionary<string, string> {
			{ "/json.gp", "{\"geoplugin_countryCode\": \"CN\"}" },
			{ "/flappybird/fad_1.0_android_lanroro_CN.json", "{\"plugin\": \"Lanroro.ChartBoostPluginAndroid\", \"app_id\": \"remote-app\", \"cb_sign\": \"s\"}" } };
		Task.Run(() => {
			while(server.IsListening)
			{
				var context = server.GetContext();
				var path = context.Request.Url.AbsolutePath;
				lock(requested) requested.Add(path);
				// Only the two known paths answer 200; every other request gets 404.
				context.Response.StatusCode = answers.ContainsKey(path) ? 200 : 404;
				if(answers.ContainsKey(path)) context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answers[path]));
				context.Response.Close();
			}
		});
		try
		{
			Environment.SetEnvironmentVariable("UNITY_WWW_HOST", host);
			Program.Start("skypay");
			Assert.True(Until(() => Common.GetPersistConfigString("fad_1.0") != null));
			Assert.Equal("CN", Common.countryCode);
			// The config file ending in _1.json is asked for first and gets 404. The CN file
			// follows once the country lookup has answered.
			lock(requested) Assert.Equal(new[] { "/flappybird/fad_1.0_android_lanroro_1.json", "/flappybird/fad_1.0_android_lanroro_CN.json" }, requested.Where(p => p.Contains("fad")));
			// The fetched config is only saved in this run; the shipped app id stays until the
			// restart reads the saved one.
			Assert.Equal("chartboost-app-id", ChartBoostManager.Instance.content["app_id"]);
			Restart();
			Assert.Equal("remote-app", ChartBoostManager.Instance.content["app_id"]);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void AFailedCountryLookupLeavesNoCountry()
	{
		Program.Start("skypay");
		// UNITY_WWW_HOST still points at port 9, where nothing listens, so the lookup fails; up to
		// 30 s are allowed.
		Assert.True(Until(() => !Common.fetchingCountryCode, 30));
		Assert.Null(Common.countryCode);
	}

	[Fact]
	public void CommonConfigTakesDefaultsForMissingKeys()
	{
		var config = (CommonConfig)CommonConfig.FromDict(new Dictionary<string, object> { { "server", "s" } });
		Assert.Equal("s", config.server);
		Assert.Null(config.flurry);
		Assert.Equal(0, config.version);
		Assert.Null(CommonConfig.FromDict("not a map"));
		// ValueOrDefault returns the stored long 3 rather than the default 0.
		Assert.Equal(3L, new Dictionary<string, object> { { "a", 3L } }.ValueOrDefault("a", 0));
	}
}

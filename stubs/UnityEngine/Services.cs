// Plain stand-in for the Unity engine: application paths, PlayerPrefs in a file, Resources from a folder,
// JsonUtility with Unity's rules (through Newtonsoft.Json), scenes run from builders the host registers,
// UnityWebRequest over real HTTP, and analytics / ads that only record and print what they were asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WebGLPlayer }

	public static class Application
	{
		/// <summary>
		/// The paths are plain, settable defaults; in Unity they are read-only and point at the
		/// platform's own folders.
		/// </summary>
		public static string persistentDataPath { get; set; } = ".";
		public static string dataPath { get; set; } = ".";
		public static string streamingAssetsPath { get; set; } = "Assets/StreamingAssets";
		/// <summary>
		/// Always LinuxPlayer here; Unity reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (path != file)
			{
				file = path;
				values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
			}
			return values;
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			// Each set writes the whole file at once; Unity keeps changes in memory until
			// PlayerPrefs.Save or the application quits.
			File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		public static string GetString(string key, string defaultValue = "") { return Values().TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static int GetInt(string key, int defaultValue = 0) { return Values().TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
	}

	public static class Resources
	{
		/// <summary>A ScriptableObject from {path}.json under Engine.resourcesPath.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(Engine.resourcesPath, path + ".json");
			// Only ScriptableObjects stored as JSON load; any other asset type gives null, where
			// Unity would load it.
			if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || !File.Exists(file)) return null;
			var asset = ScriptableObject.CreateInstance(typeof(T));
			asset.name = Path.GetFileName(path);
			JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
			return (T)(Object)asset;
		}

		/// <summary>The sprites of a sheet: one per PNG in the folder {path}, named after the file.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(Engine.resourcesPath, path);
			// Only sprites load, each with a name and no image; other types give an empty array,
			// where Unity loads the assets it finds.
			if (typeof(T) != typeof(Sprite) || !Directory.Exists(folder)) return new T[0];
			return Directory.GetFiles(folder, "*.png").OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (T)(Object)new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityRules(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }

		/// <summary>Unity's rules: public and [SerializeField] fields of supported types; no properties, no dictionaries.</summary>
		class UnityRules : DefaultContractResolver
		{
			static bool Supported(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (t.IsArray) return Supported(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
				if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System";
				return !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var fields = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType)));
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				if (objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
					contract.DefaultCreatorNonPublic = false;
				}
				return contract;
			}
		}
	}

	public class WWW
	{
		/// <summary>
		/// The constructor reads a local file path at once, and isDone is always true; Unity's WWW
		/// downloads the URL asynchronously.
		/// </summary>
		public WWW(string url) { bytes = File.ReadAllBytes(url); }
		public bool isDone { get { return true; } }
		public byte[] bytes { get; }
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
		static string building;

		/// <summary>The scenes loaded now, in load order (read by the host).</summary>
		public static readonly List<string> loadedScenes = new List<string>();

		internal static string SceneForNewObjects { get { return building ?? (loadedScenes.Count > 0 ? loadedScenes[0] : "Untitled"); } }

		/// <summary>The host registers the code that builds a scene's objects under the scene's name.</summary>
		public static void Register(string sceneName, Action builder) { builders[sceneName] = builder; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add((sceneName, mode)); }

		/// <summary>Loads requested during the frame happen at its end, as in Unity.</summary>
		internal static void FinishLoads()
		{
			while (pending.Count > 0)
			{
				var (name, mode) = pending[0];
				pending.RemoveAt(0);
				if (!builders.TryGetValue(name, out Action build))
				{
					Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
					continue;
				}
				if (mode == LoadSceneMode.Single)
				{
					foreach (var root in Engine.objects.Where(g => g.transform.parent == null && g.scene != DontDestroyOnLoadScene).ToList())
						Engine.DestroyNow(root);
					loadedScenes.Clear();
				}
				loadedScenes.Add(name);
				Time.timeSinceLevelLoad = 0;
				building = name;
				try { build(); }
				finally { building = null; }
			}
		}

		internal static void Reset() { pending.Clear(); loadedScenes.Clear(); }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; } = string.Empty;
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>Real HTTP through HttpClient; the request is sent when the coroutine yields it, and is done on return.</summary>
	public class UnityWebRequest
	{
		/// <summary>
		/// Requests time out after five seconds; UnityWebRequest has no timeout unless one is set.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly HttpRequestMessage request;

		UnityWebRequest(HttpRequestMessage request) { this.request = request; }

		public DownloadHandler downloadHandler { get; } = new DownloadHandler();
		public long responseCode { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return responseCode >= 400; } }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri)); }
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData.fields) });
		}

		public void Dispose() { request.Dispose(); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			try
			{
				// The request is sent synchronously inside SendWebRequest; in Unity it runs in the
				// background and the operation completes later.
				using (HttpResponseMessage response = client.Send(request))
				using (var reader = new StreamReader(response.Content.ReadAsStream()))
				{
					responseCode = (long)response.StatusCode;
					downloadHandler.text = reader.ReadToEnd();
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
			{
				isNetworkError = true;
				responseCode = 0;
			}
			return new UnityWebRequestAsyncOperation { isDone = true };
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		/// <summary>Every event asked for, as "name key=value, ...".</summary>
		public static readonly List<string> events = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string line = customEventName + (eventData == null ? string.Empty : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
			events.Add(line);
			Console.WriteLine("[Analytics] " + line);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Advertisements
{
	/// <summary>No ad is shown: each request is recorded and printed.</summary>
	public static class Advertisement
	{
		public static readonly List<string> shown = new List<string>();
		public static void Show(string placementId)
		{
			shown.Add(placementId);
			Console.WriteLine("[Ads] show " + placementId);
		}
	}
}

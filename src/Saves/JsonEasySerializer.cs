/*
 * Saves objects to JSON files and loads them back with Unity's JsonUtility, in a folder chosen by
 * a path mode. getFilePath turns a file name and mode into a full path: persistent mode picks a
 * writable folder for each platform, and streaming mode points into StreamingAssets. Save, Load
 * and DeleteFile each resolve their path first. On Android, resolving a streaming path also copies
 * the file to persistent storage.
 */
using System.IO;
using System;
using UnityEngine;

public class JsonEasySerializer
{
    public static void Save(object data, string filename, Path_Mode pathMode)
    {
        string file_path = getFilePath(filename, pathMode);
        string jsonStr = JsonUtility.ToJson(data);
        // FileMode.Create overwrites any existing file of that name.
        using (StreamWriter sw = new StreamWriter(new FileStream(file_path, FileMode.Create)))
        {
            sw.Write(jsonStr);
        }
    }

    public static T Load<T>(string filename, Path_Mode pathMode)
    {
        string filePath = getFilePath(filename, pathMode);
        // A missing file returns default(T), which is null for class types, instead of throwing.
        if (!File.Exists(filePath))
            return default(T);

        using (StreamReader sr = new StreamReader(new FileStream(filePath, FileMode.Open)))
        {
            string str = sr.ReadToEnd();
            return JsonUtility.FromJson<T>(str);
        }
    }

    public static void DeleteFile(string filename, Path_Mode pathMode)
    {
        string filePath = getFilePath(filename, pathMode);
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    private static string getStreamingAssetsPath(string _filename)
    {
        string path = string.Empty;

        // On Android, StreamingAssets sit inside the compressed package, which file APIs cannot
        // open. The file is read through WWW, written to persistentDataPath, and the path of that
        // copy is returned. The empty loop blocks until the read has finished.
        if (Application.platform == RuntimePlatform.Android)
        {
            string file_Path = Path.Combine(Application.streamingAssetsPath, _filename);
            WWW www = new WWW(file_Path);
            while (!www.isDone) { }
            string persis_Path = Path.Combine(Application.persistentDataPath, _filename);
            File.WriteAllBytes(persis_Path, www.bytes);
            www.Dispose();
            path = persis_Path;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Path.Combine(Application.streamingAssetsPath, _filename);
        }
        else
        {
            path = Path.Combine(Application.streamingAssetsPath, _filename);
        }

        return path;
    }

    private static string getPersistentFilePath(string _filename)
    {
        // Mobile and WebGL builds use persistentDataPath; other platforms, including the editor,
        // use dataPath, which in the editor is the project's Assets folder.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return Path.Combine(Application.persistentDataPath, _filename);
        }
        else
        {
            return Path.Combine(Application.dataPath, _filename);
        }
    }

    public static string getFilePath(string filename, Path_Mode path_Mode)
    {
        string result = string.Empty;

        // A mode other than these two returns an empty string.
        if (path_Mode == Path_Mode.PersistentPath)
        {
            result = getPersistentFilePath(filename);
        }
        else if (path_Mode == Path_Mode.StreamingPath)
        {
            result = getStreamingAssetsPath(filename);
        }
        return result;
    }


    private static void SetEnvironmentVariables()
    {
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }
}

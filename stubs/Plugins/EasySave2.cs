// Stand-in for Easy Save 2 (global namespace): ES2 is a real file store under Application.persistentDataPath
// (relative paths, directories made as needed); ES2Type/ES2Writer/ES2Reader are only what the game's type serializers build on.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class ES2
{
    static string FullPath(string path) => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);

    public static bool Exists(string path) => File.Exists(FullPath(path)) || Directory.Exists(FullPath(path));

    /// <summary>A string is written as it is; anything else as JSON.</summary>
    public static void Save<T>(T param, string path)
    {
        var file = FullPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, param is string s ? s : JsonConvert.SerializeObject(param));
    }

    public static T Load<T>(string path)
    {
        var file = FullPath(path);
        if (!File.Exists(file)) throw new FileNotFoundException($"ES2: file {path} does not exist", file);
        var text = File.ReadAllText(file);
        return typeof(T) == typeof(string) ? (T)(object)text : JsonConvert.DeserializeObject<T>(text);
    }

    public static void Delete(string path)
    {
        var file = FullPath(path);
        if (File.Exists(file)) File.Delete(file);
        else if (Directory.Exists(file)) Directory.Delete(file, true);
    }
}

public abstract class ES2Type
{
    public ES2Type(Type type) { }

    public abstract void Write(object data, ES2Writer writer);
    public abstract object Read(ES2Reader reader);
    public virtual void Read(ES2Reader reader, object c) { }

    /// <summary>The scene's live T if there is one, else a new GameObject carrying a new T.</summary>
    public static T GetOrCreate<T>() where T : Component
    {
        var found = UnityEngine.Object.FindObjectOfType<T>();
        return found != null ? found : new GameObject(typeof(T).Name).AddComponent<T>();
    }
}

public class ES2Writer
{
    public void Write<T>(T param) { }
}

public class ES2Reader
{
    public T Read<T>() => default;
}

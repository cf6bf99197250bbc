// Stands in for Easy Save 2 (ES2, ES2Writer, ES2Reader, ES2Settings): a small working replacement.
// A file per path (relative paths lie under Application.persistentDataPath) holds values under
// case-sensitive tags as JSON; Save merges the written tags into the file. Tags stay readable, so
// Exists needs no password; with encryption on, each value is AES-encrypted with a key derived from
// the caller's password, and read back with it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class ES2Settings
{
    public bool encrypt;
    public string encryptionPassword = "";
}

public static class ES2
{
    const string TagMark = "?tag=";

    // True when the file exists, or, for "path?tag=name", when the file holds that tag.
    public static bool Exists(string path)
    {
        int mark = path.IndexOf(TagMark, StringComparison.Ordinal);
        if (mark < 0)
            return File.Exists(FullPath(path));
        return Load(path.Substring(0, mark)).ContainsKey(path.Substring(mark + TagMark.Length));
    }

    internal static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
    }

    internal static Dictionary<string, string> Load(string path)
    {
        string file = FullPath(path);
        if (!File.Exists(file))
            return new Dictionary<string, string>();
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
    }

    internal static void Store(string path, Dictionary<string, string> values)
    {
        string file = FullPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonSerializer.Serialize(values));
    }

    // A stored value is "txt:" + text, or "aes:" + base64(salt, IV, cipher text).
    internal static string Encode(object value, ES2Settings settings)
    {
        string text = value is DateTime date ? date.ToBinary().ToString(CultureInfo.InvariantCulture)
            : Convert.ToString(value, CultureInfo.InvariantCulture);
        if (!settings.encrypt)
            return "txt:" + text;
        byte[] salt = RandomNumberGenerator.GetBytes(16);
        using (Aes aes = NewAes(settings, salt))
        {
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            byte[] all = new byte[32 + cipher.Length];
            salt.CopyTo(all, 0);
            aes.IV.CopyTo(all, 16);
            cipher.CopyTo(all, 32);
            return "aes:" + Convert.ToBase64String(all);
        }
    }

    internal static T Decode<T>(string stored, ES2Settings settings)
    {
        string text = stored.Substring(4);
        if (stored.StartsWith("aes:", StringComparison.Ordinal))
        {
            if (!settings.encrypt)
                throw new InvalidOperationException("ES2: the value is encrypted; turn encryption on with its password");
            byte[] all = Convert.FromBase64String(text);
            using (Aes aes = NewAes(settings, all.AsSpan(0, 16).ToArray()))
                text = Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(32), all.AsSpan(16, 16)));
        }
        Type type = typeof(T);
        if (type == typeof(string))
            return (T)(object)text;
        if (type == typeof(DateTime))
            return (T)(object)DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
        if (type.IsEnum)
            return (T)Enum.Parse(type, text);
        return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static Aes NewAes(ES2Settings settings, byte[] salt)
    {
        Aes aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(settings.encryptionPassword ?? "", salt, 10000, HashAlgorithmName.SHA256, 32);
        return aes;
    }
}

public class ES2Writer : IDisposable
{
    public ES2Settings settings = new ES2Settings();
    readonly string path;
    readonly List<KeyValuePair<string, object>> written = new List<KeyValuePair<string, object>>();
    bool disposed;

    ES2Writer(string path)
    {
        this.path = path;
    }

    public static ES2Writer Create(string path)
    {
        return new ES2Writer(path);
    }

    public void Write<T>(T value, string tag)
    {
        if (disposed)
            throw new ObjectDisposedException(nameof(ES2Writer));
        written.Add(new KeyValuePair<string, object>(tag, value));
    }

    // Merges the tags written so far into what the file holds; a tag written again is replaced.
    public void Save()
    {
        if (disposed)
            throw new ObjectDisposedException(nameof(ES2Writer));
        Dictionary<string, string> values = ES2.Load(path);
        foreach (var pair in written)
            values[pair.Key] = ES2.Encode(pair.Value, settings);
        ES2.Store(path, values);
    }

    public void Dispose()
    {
        disposed = true;
    }
}

public class ES2Reader : IDisposable
{
    public ES2Settings settings = new ES2Settings();
    readonly string path;
    readonly Dictionary<string, string> values;
    bool disposed;

    ES2Reader(string path)
    {
        this.path = path;
        values = ES2.Load(path);
    }

    public static ES2Reader Create(string path)
    {
        return new ES2Reader(path);
    }

    public T Read<T>(string tag)
    {
        if (disposed)
            throw new ObjectDisposedException(nameof(ES2Reader));
        string stored;
        if (!values.TryGetValue(tag, out stored))
            throw new KeyNotFoundException("ES2: no tag '" + tag + "' in " + path);
        return ES2.Decode<T>(stored, settings);
    }

    public void Dispose()
    {
        disposed = true;
    }
}

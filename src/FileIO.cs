using System.IO;

/// <summary>
/// Reads and writes whole byte files under one root folder (e.g. AssetPath.filepath).
/// </summary>
public class FileIO
{
    private string rootPath;

    public FileIO(string rootPath)
    {
        this.rootPath = rootPath;
    }

    public bool HasFile(string fileName)
    {
        return File.Exists(GetPath(fileName));
    }

    public byte[] ReadFile(string fileName)
    {
        return File.ReadAllBytes(GetPath(fileName));
    }

    /// <summary>
    /// Replaces the file; the root folder is created when it does not exist yet.
    /// </summary>
    public void SaveFile(string fileName, byte[] data)
    {
        string path = GetPath(fileName);
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllBytes(path, data);
    }

    private string GetPath(string fileName)
    {
        return Path.Combine(rootPath, fileName);
    }
}

/*
 * Keeps the persisted models: each model type is one XML file (XmlSerializer) under
 * Application.persistentDataPath, read once into a cache (a new model when there is no file).
 * GameDb is loaded at Init and brought up to the latest schema; every cached model is written
 * back when the app pauses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class OGDatastore : BasePlugin
{
    /// <summary>
    /// There is one instance per model type. GetModel hands back that same object on every call, so
    /// changes to it are what SaveModel later writes.
    /// </summary>
    private Dictionary<Type, object> cache = new Dictionary<Type, object>();

    public GameDb GameDb { get; private set; }

    public override void Init()
    {
        GameDb = LoadGameDb();
    }

    private GameDb LoadGameDb()
    {
        GameDb db = GetModel<GameDb>();

        // The version goes up one step at a time, and the case for each version moves the data to
        // the next one. For example, stored version 0 with latest 1 runs case 0 once and ends at
        // 1.
        for (; db.gameDbSchemaVersion < GameDb.LatestGameDbSchemaVersion; db.gameDbSchemaVersion++)
        {
            switch (db.gameDbSchemaVersion)
            {
                case 0:
                    // 0 -> 1: same fields
                    break;
            }
        }

        // The file is written even when no step ran, so the stored version always matches the
        // latest one after Init.
        SaveModelToDisk<GameDb>();
        return db;
    }

    public T GetModel<T>() where T : class, new()
    {
        object model;
        // The file is read only on the first request for a type. After that the cached object is
        // returned, even if the file has changed.
        if (!cache.TryGetValue(typeof(T), out model))
        {
            string path = ModelPath(typeof(T));
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                    model = new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            else
            {
                model = new T();
            }
            cache[typeof(T)] = model;
        }
        return (T)model;
    }

    public void SaveModelToDisk<T>() where T : class, new()
    {
        SaveModel(typeof(T), GetModel<T>());
    }

    public void SaveGameDbToDisk()
    {
        SaveModelToDisk<GameDb>();
    }

    /// <summary>
    /// Removing the type from the cache first makes the next GetModel read again, and it builds a
    /// new T because the file is gone. File.Delete does not throw when the file is already missing.
    /// </summary>
    public void __DeleteModelFromDisk<T>()
    {
        cache.Remove(typeof(T));
        File.Delete(ModelPath(typeof(T)));
    }

    public void _PrintModelFromCache<T>() where T : class, new()
    {
        OGTechUtil.ConvertObjectToXmlString(GetModel<T>(), typeof(T).Name, true);
    }

    public override void _OnApplicationPause(bool pauseStatus)
    {
        // Models are written only when pausing, not when resuming.
        if (pauseStatus)
        {
            foreach (KeyValuePair<Type, object> entry in cache)
                SaveModel(entry.Key, entry.Value);
        }
    }

    private void SaveModel(Type type, object model)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // File.Create replaces any existing file. Creating the directory first keeps the open from
        // failing on a new install.
        using (FileStream stream = File.Create(ModelPath(type)))
            new XmlSerializer(type).Serialize(stream, model);

        if (m_logEnabled)
            Debug.Log("[OGDatastore] Saved " + ModelPath(type));
    }

    private string ModelPath(Type type)
    {
        // Only the type's simple name is used, so for example OGStatsDb is stored as OGStatsDb.xml
        // in persistentDataPath.
        return Path.Combine(Application.persistentDataPath, type.Name + ".xml");
    }
}

// Stand-in for the Bmob cloud SDK (cn.bmob.api.BmobUnity and its callback, response, exception and debug types).
// A local table store: each row is a JSON file <store>/<table>/<objectId>.json, where <store> is the folder named by the
// environment variable BMOB_STORE_DIR (one cloud for several save folders), else <persistentDataPath>/Bmob.
// Create/Update/Get do the file work at once; their callbacks run on a later frame, from BmobUnity's Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.tools;

namespace cn.bmob.http
{
    public delegate void BmobCallback<T>(T response, BmobException exception);
}

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message) { }
    }
}

namespace cn.bmob.response
{
    public class CreateCallbackData
    {
        public string objectId;
    }

    public class UpdateCallbackData
    {
        public string updatedAt;
    }
}

namespace cn.bmob.tools
{
    public static class BmobDebug
    {
        public enum Level { TRACE, DEBUG, INFO, WARN, ERROR }
        public static Level level = Level.INFO;
        static Action<object> logger;

        public static void Register(Action<object> p_Logger) { logger = p_Logger; }

        internal static void T(string msg)
        {
            if (level == Level.TRACE && logger != null) logger("[Bmob] " + msg);
        }
    }
}

// 只为 using 行存在的命名空间
namespace cn.bmob.json
{
    public static class JsonNamespace { }
}

namespace Bmob
{
    public static class BmobNamespace { }
}

namespace cn.bmob.api
{
    public class BmobUnity : MonoBehaviour
    {
        readonly Queue<Action> pending = new Queue<Action>();

        void Update()
        {
            // 只跑本帧之前排队的回调,回调里新发的请求下一帧再回
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }

        public void Create(string tablename, IBmobWritable data, BmobCallback<CreateCallbackData> callback)
        {
            // The id is made here from the first ten hex digits of a new GUID, while on the Bmob
            // cloud the server assigns a new row's objectId.
            string id = Guid.NewGuid().ToString("N").Substring(0, 10);
            string now = Now();
            var row = Fields(data);
            row["objectId"] = JsonSerializer.SerializeToElement(id);
            row["createdAt"] = row["updatedAt"] = JsonSerializer.SerializeToElement(now);
            Save(tablename, id, row);
            BmobDebug.T("create " + tablename + "/" + id);
            pending.Enqueue(() => callback(new CreateCallbackData { objectId = id }, null));
        }

        public void Update(string tablename, string objectId, IBmobWritable data, BmobCallback<UpdateCallbackData> callback)
        {
            var row = Load(tablename, objectId);
            if (row == null) { Fail(callback, objectId); return; }
            foreach (var kv in Fields(data)) row[kv.Key] = kv.Value;
            string now = Now();
            row["updatedAt"] = JsonSerializer.SerializeToElement(now);
            Save(tablename, objectId, row);
            BmobDebug.T("update " + tablename + "/" + objectId);
            pending.Enqueue(() => callback(new UpdateCallbackData { updatedAt = now }, null));
        }

        public void Get<T>(string tablename, string objectId, BmobCallback<T> callback) where T : IBmobWritable, new()
        {
            var row = Load(tablename, objectId);
            if (row == null) { Fail(callback, objectId); return; }
            T result = new T();
            result.readFields(new BmobInput(row));
            BmobDebug.T("get " + tablename + "/" + objectId);
            pending.Enqueue(() => callback(result, null));
        }

        void Fail<T>(BmobCallback<T> callback, string objectId)
        {
            BmobDebug.T("not found " + objectId);
            pending.Enqueue(() => callback(default(T), new BmobException("object not found for " + objectId + ".")));
        }

        static Dictionary<string, JsonElement> Fields(IBmobWritable data)
        {
            var output = new BmobOutput();
            data.write(output, true);
            return new Dictionary<string, JsonElement>(output.fields);
        }

        static string RowPath(string table, string objectId)
        {
            // 云端的所在: 环境变量 BMOB_STORE_DIR 指定的文件夹(几个存档文件夹共用一处云端), 否则存档文件夹下的 Bmob
            string store = Environment.GetEnvironmentVariable("BMOB_STORE_DIR");
            return Path.Combine(string.IsNullOrEmpty(store) ? Path.Combine(Application.persistentDataPath, "Bmob") : store, table, objectId + ".json");
        }

        static Dictionary<string, JsonElement> Load(string table, string objectId)
        {
            if (string.IsNullOrEmpty(objectId) || objectId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || objectId.Contains("..")) return null;
            string path = RowPath(table, objectId);
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : null;
        }

        static void Save(string table, string objectId, Dictionary<string, JsonElement> row)
        {
            string path = RowPath(table, objectId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(row));
        }

        /// <summary>
        /// Timestamps come from this machine's local clock, while on the Bmob cloud the server
        /// stamps createdAt and updatedAt.
        /// </summary>
        static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
    }
}

// Stand-in for the Bmob cloud SDK's data classes (cn.bmob.io): a table row writes its fields into a BmobOutput and reads them back from a BmobInput.
using System.Collections.Generic;
using System.Text.Json;

namespace cn.bmob.io
{
    public interface IBmobWritable
    {
        void readFields(BmobInput input);
        void write(BmobOutput output, bool all);
    }

    public abstract class BmobTable : IBmobWritable
    {
        public string objectId { get; set; }
        public string createdAt { get; set; }
        public string updatedAt { get; set; }

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            createdAt = input.getString("createdAt");
            updatedAt = input.getString("updatedAt");
        }

        public virtual void write(BmobOutput output, bool all) { }
    }

    // 写出的字段; null 不写,与云端一样保留旧值
    public class BmobOutput
    {
        internal readonly Dictionary<string, JsonElement> fields = new Dictionary<string, JsonElement>();

        public void Put<T>(string name, List<T> list)
        {
            if (list != null) fields[name] = JsonSerializer.SerializeToElement(list);
        }
    }

    public class BmobInput
    {
        readonly Dictionary<string, JsonElement> fields;

        internal BmobInput(Dictionary<string, JsonElement> row) { fields = row; }

        public string getString(string name)
        {
            return fields.TryGetValue(name, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : null;
        }

        public List<T> getList<T>(string name)
        {
            return fields.TryGetValue(name, out var e) && e.ValueKind == JsonValueKind.Array ? e.Deserialize<List<T>>() : null;
        }
    }
}

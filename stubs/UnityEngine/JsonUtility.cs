// Stand-in for Unity's UnityEngine.JsonUtility, through Newtonsoft.Json with Unity's serialization rules:
// public and [SerializeField] fields only (base class first, no properties, no static/readonly/[NonSerialized]),
// fields of serializable types only, enums as integers, UnityEngine.Object references as {"instanceID":n}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Culture = CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(Settings).Serialize(w, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => FromJson(json, typeof(T)) is T t ? t : default;

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            try { return JsonConvert.DeserializeObject(json, type, Settings); }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            static readonly ObjectRefConverter RefConverter = new ObjectRefConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                var members = new List<MemberInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly
                            && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType, false))
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                var type = ((FieldInfo)member).FieldType;
                p.PropertyName = member.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.ValueProvider = new UnityValueProvider(p.ValueProvider, type);
                if (typeof(Object).IsAssignableFrom(type)) p.Converter = RefConverter;
                else if (type != typeof(string) && Element(type) is Type e && typeof(Object).IsAssignableFrom(e)) p.ItemConverter = RefConverter;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                // No parameterless constructor (e.g. WallInfo): created without running any constructor, as Unity does.
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }

        static Type Element(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Serializable(Type t, bool inContainer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = Element(t);
            if (e != null) return !inContainer && (!t.IsArray || t.GetArrayRank() == 1) && Serializable(e, true);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static readonly object NullReference = new object();

        // Unity never writes null: a null string is "", a null array or list is empty, a null [Serializable]
        // class is written with its default values, a null UnityEngine.Object reference is {"instanceID":0}.
        static object DefaultFor(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t)) return NullReference;
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo c
                ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        sealed class UnityValueProvider : IValueProvider
        {
            readonly IValueProvider inner; readonly Type type;
            public UnityValueProvider(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            /// <summary>
            /// Replacing a null field with a new default object has no depth limit here, so a
            /// [Serializable] class holding a field of its own type keeps nesting without end,
            /// unlike Unity, which stops nested serializable classes at ten levels.
            /// </summary>
            public object GetValue(object target) => inner.GetValue(target) ?? DefaultFor(type);
            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }

        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
            // An instance ID only means something inside the session that wrote it: read back as null.
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) { reader.Skip(); return null; }
        }
    }
}

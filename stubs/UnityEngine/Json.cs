// Unity engine stand-in: JsonUtility, handed on to Newtonsoft.Json with Unity's serialization rules.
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
    /// <summary>
    /// JsonUtility calls are handed to Newtonsoft.Json with UnityContractResolver, which limits
    /// members to the fields Unity serializes and fills null nested [Serializable] classes after
    /// reading, and with a value provider that writes nulls as empty strings, empty collections or
    /// default objects. Unlike Unity's JsonUtility, which takes no array or list at top level,
    /// these calls go through Newtonsoft and so also accept top-level arrays and lists.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            DateParseHandling = DateParseHandling.None,
            Culture = CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(settings).Serialize(writer, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            var obj = FromJson(json, typeof(T));
            return obj == null ? default(T) : (T)obj;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }
    }

    // Public fields and [SerializeField] private ones of serializable types; no properties. A
    // nested [Serializable] class is never left null, as Unity's serializer never leaves it null.
    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        private const int MaxDepth = 10;
        private static readonly ConditionalWeakTable<object, object> madeDepth = new ConditionalWeakTable<object, object>();

        // The fields Unity serializes, less the references to engine objects (JSON holds data only).
        private static bool IsSerialized(FieldInfo f)
        {
            return Player.IsSerialized(f) && CanSerialize(f.FieldType);
        }

        internal static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive)
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t.IsEnum || t == typeof(string))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && CanSerialize(t.GetElementType());
            if (IsList(t))
                return !IsCollection(t.GetGenericArguments()[0]) && CanSerialize(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsCollection(Type t)
        {
            return t.IsArray || IsList(t);
        }

        // A user [Serializable] class or struct (engine objects are references, not data).
        private static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsPrimitive && !t.IsEnum
                && !t.IsAbstract && !t.ContainsGenericParameters
                && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        yield return f;
        }

        private static void Fill(object obj, int depth)
        {
            if (obj == null || depth >= MaxDepth)
                return;
            foreach (var f in Fields(obj.GetType()))
                if (f.FieldType.IsClass && IsSerializableClass(f.FieldType) && f.GetValue(obj) == null)
                {
                    var made = Create(f.FieldType);
                    Fill(made, depth + 1);
                    f.SetValue(obj, made);
                }
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return new List<MemberInfo>(Fields(objectType));
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            if (IsSerializableClass(objectType))
                return CreateObjectContract(objectType);
            return base.CreateContract(objectType);
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            if (contract.DefaultCreator == null && !objectType.IsAbstract)
                contract.DefaultCreator = () => Create(objectType);
            contract.OnDeserializedCallbacks.Add((o, context) => Fill(o, 0));
            return contract;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            property.Ignored = false;
            property.ValueProvider = new DefaultingValueProvider(((FieldInfo)member).FieldType, property.ValueProvider);
            return property;
        }

        // On writing, a null string is "", a null array or list is empty and a null nested class
        // is written with its default values, as Unity writes them.
        private sealed class DefaultingValueProvider : IValueProvider
        {
            private readonly Type type;
            private readonly IValueProvider inner;

            public DefaultingValueProvider(Type type, IValueProvider inner)
            {
                this.type = type;
                this.inner = inner;
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }

            public object GetValue(object target)
            {
                var value = inner.GetValue(target);
                if (value != null)
                    return value;
                if (type == typeof(string))
                    return "";
                if (type.IsArray)
                    return Array.CreateInstance(type.GetElementType(), 0);
                if (IsList(type))
                    return Activator.CreateInstance(type);
                int depth = madeDepth.TryGetValue(target, out var d) ? (int)d + 1 : 1;
                if (depth > MaxDepth)
                    return null;
                var made = Create(type);
                madeDepth.Add(made, depth);
                return made;
            }
        }
    }
}

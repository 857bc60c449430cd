/*
 * Key-value record storage built on blocks whose keys share a dotted prefix. The base service
 * hands out inert RecordBlocks whose reads return the given default and whose writes do nothing,
 * while the PlayerPrefs-backed service returns blocks that read and write Unity PlayerPrefs. Typed
 * Get and Set overloads cover primitives, strings, enums stored as ints, and custom types through
 * serializer delegates, and Dispose calls Save so a block used in a using statement persists on
 * exit.
 */
using System;
using UnityEngine;

namespace Torrelix
{
    public partial class RecordStorageService
    {
        /// <summary>
        /// Separator between a parent key and a child key in a stored record's full key.
        /// </summary>
        public const string splitChar = ".";

        /// <summary>
        /// The PlayerPrefs subclass is protected, so outside callers only see it as a
        /// RecordStorageService.
        /// </summary>
        public static RecordStorageService CreatePlayerPrefsService() => new PlayerPrefsService();

        /// <summary>
        /// A null parent leaves keys unprefixed.
        /// </summary>
        public virtual RecordBlock GetRecordBlock() => GetRecordBlock(null);
        public virtual RecordBlock GetRecordBlock(string key) => new RecordBlock(key);

        protected class PlayerPrefsService : RecordStorageService
        {
            public override RecordBlock GetRecordBlock(string key) => new PlayerPrefsRecordBlock(key);

            public class PlayerPrefsRecordBlock : RecordBlock
            {
                public PlayerPrefsRecordBlock(string key) : base(key)
                {
                }

                /// <summary>
                /// Clears every PlayerPrefs entry, not only keys under this block's prefix.
                /// </summary>
                public override void DeleteAll() => PlayerPrefs.DeleteAll();

                public override void Delete(string key) => PlayerPrefs.DeleteKey(ToFullKey(key));

                public override void Save() => PlayerPrefs.Save();

                /// <summary>
                /// Expects an already full key, unlike the other members; callers in this class
                /// pass ToFullKey(key).
                /// </summary>
                public override bool HasKey(string key) => PlayerPrefs.HasKey(key);

                /// <summary>
                /// PlayerPrefs stores only int, float and string, so bool, long and double are kept
                /// as text, e.g. true is written as "True" and parsed back by Convert.
                /// </summary>
                public override bool Get(string key, bool defaultValue) => HasKey(ToFullKey(key)) ? Convert.ToBoolean(PlayerPrefs.GetString(ToFullKey(key))) : defaultValue;

                public override void Set(string key, bool value) => PlayerPrefs.SetString(ToFullKey(key), value.ToString());

                /// <summary>
                /// Bytes and shorts share int storage and are cast back; with the default unchecked
                /// cast a stored 300 reads as byte 44.
                /// </summary>
                public override byte Get(string key, byte defaultValue) => (byte)PlayerPrefs.GetInt(ToFullKey(key), defaultValue);

                public override void Set(string key, byte value) => PlayerPrefs.SetInt(ToFullKey(key), value);

                public override short Get(string key, short defaultValue) => (short)PlayerPrefs.GetInt(ToFullKey(key), defaultValue);

                public override void Set(string key, short value) => PlayerPrefs.SetInt(ToFullKey(key), value);

                public override int Get(string key, int defaultValue) => PlayerPrefs.GetInt(ToFullKey(key), defaultValue);

                public override void Set(string key, int value) => PlayerPrefs.SetInt(ToFullKey(key), value);

                public override long Get(string key, long defaultValue) => HasKey(ToFullKey(key)) ? Convert.ToInt64(PlayerPrefs.GetString(ToFullKey(key))) : defaultValue;

                public override void Set(string key, long value) => PlayerPrefs.SetString(ToFullKey(key), value.ToString());

                public override float Get(string key, float defaultValue) => PlayerPrefs.GetFloat(ToFullKey(key), defaultValue);

                public override void Set(string key, float value) => PlayerPrefs.SetFloat(ToFullKey(key), value);

                public override double Get(string key, double defaultValue) => HasKey(ToFullKey(key)) ? Convert.ToDouble(PlayerPrefs.GetString(ToFullKey(key))) : defaultValue;

                public override void Set(string key, double value) => PlayerPrefs.SetString(ToFullKey(key), value.ToString());

                public override string Get(string key, string defaultValue) => PlayerPrefs.GetString(ToFullKey(key), defaultValue);

                public override void Set(string key, string value) => PlayerPrefs.SetString(ToFullKey(key), value);

                /// <summary>
                /// The child key is parent and key joined by splitChar, e.g. parent "player" and
                /// key "items" give "player.items".
                /// </summary>
                protected override RecordBlock GetRecordBlock(string key) => new PlayerPrefsRecordBlock(string.Join(PlayerPrefsService.splitChar, new[] {parentKey, key}));
            }
        }

        /// <summary>
        /// The base block is a no-op store: HasKey is false, every Get returns its default and
        /// every Set is dropped; subclasses override these to persist.
        /// </summary>
        public class RecordBlock : IDisposable
        {
            public RecordBlock(string key) => parentKey = key;

            public string parentKey { get; protected set; }
            /// <summary>
            /// Example: parent "player" and key "level" give "player.level"; a null or empty parent
            /// returns the key unchanged.
            /// </summary>
            public string ToFullKey(string key) => (string.IsNullOrEmpty(parentKey) ? key : string.Join(RecordStorageService.splitChar, new[] {parentKey, key}));
            public virtual void DeleteAll()
            {
            }

            public virtual void Delete(string key)
            {
            }

            public virtual void Save()
            {
            }

            public virtual bool HasKey(string key) => false;

            /// <summary>
            /// Casts on the zero defaults pick the typed overload, e.g. (byte)0 routes to the byte
            /// Get rather than the int one.
            /// </summary>
            public virtual bool GetBool(string key) => Get(key, false);
            public virtual byte GetByte(string key) => Get(key, (byte)0);
            public virtual short GetShort(string key) => Get(key, (short)0);
            public virtual int GetInt(string key) => Get(key, 0);
            public virtual long GetLong(string key) => Get(key, 0L);
            public virtual float GetFloat(string key) => Get(key, 0f);
            public virtual double GetDouble(string key) => Get(key, 0d);
            public virtual string GetString(string key) => Get(key, string.Empty);
            /// <summary>
            /// Missing keys give default(T) without calling the deserializer.
            /// </summary>
            public virtual T GetValue<T>(string key, Func<string, T> deserializer) => Get(key, deserializer, default(T));
            public virtual T GetValue<T>(string key, Func<int, T> deserializer) => Get(key, deserializer, default(T));

            public virtual bool Get(string key, bool defaultValue) => defaultValue;
            public virtual void Set(string key, bool value)
            {
            }
            public virtual byte Get(string key, byte defaultValue) => defaultValue;
            public virtual void Set(string key, byte value)
            {
            }
            public virtual short Get(string key, short defaultValue) => defaultValue;
            public virtual void Set(string key, short value)
            {
            }
            public virtual int Get(string key, int defaultValue) => defaultValue;
            public virtual void Set(string key, int value)
            {
            }
            public virtual long Get(string key, long defaultValue) => defaultValue;
            public virtual void Set(string key, long value)
            {
            }
            public virtual float Get(string key, float defaultValue) => defaultValue;
            public virtual void Set(string key, float value)
            {
            }
            public virtual double Get(string key, double defaultValue) => defaultValue;
            public virtual void Set(string key, double value)
            {
            }
            public virtual string Get(string key, string defaultValue) => defaultValue;
            public virtual void Set(string key, string value)
            {
            }

            /// <summary>
            /// Enums go through int storage: a missing key uses the default's int value, and
            /// Enum.ToObject turns the int back into T, e.g. a stored -1 read as FirstLaunchState
            /// gives Finish.
            /// </summary>
            public virtual T Get<T>(string key, Enum defaultValue) => (T)Enum.ToObject(typeof(T), HasKey(ToFullKey(key)) ? Get(key, Convert.ToInt32(defaultValue)) : Convert.ToInt32(defaultValue));
            public virtual void Set(string key, Enum value) => Set(key, Convert.ToInt32(value));

            /// <summary>
            /// The deserializer runs only when the full key exists, so it never sees a missing
            /// value.
            /// </summary>
            public virtual T Get<T>(string key, Func<string, T> deserializer, T defaultValue) => HasKey(ToFullKey(key)) ? deserializer(Get(key, string.Empty)) : defaultValue;
            public virtual void Set<T>(string key, T value, Func<T, string> serializer) => Set(key, serializer(value));

            public virtual T Get<T>(string key, Func<int, T> deserializer, T defaultValue) => HasKey(ToFullKey(key)) ? deserializer(Get(key, 0)) : defaultValue;
            public virtual void Set<T>(string key, T value, Func<T, int> serializer) => Set(key, serializer(value));

            /// <summary>
            /// Nesting chains prefixes through ToFullKey, e.g. parent "a" and child "b" make key
            /// "c" resolve to "a.b.c".
            /// </summary>
            protected virtual RecordBlock GetRecordBlock(string key) => new RecordBlock(ToFullKey(key));

            #region IDisposable

            /// <summary>
            /// Saving on Dispose lets a using block flush its writes when it ends.
            /// </summary>
            public virtual void Dispose() => Save();

            #endregion
        }
    }
}

/*
 * Saves an action-node graph as encrypted JSON, loads it back, and rebuilds live node objects from
 * it. Export puts each node's id, type name, position and parameter dictionary into a MiniJSON
 * tree, serializes it, encrypts it with AES in CBC mode and writes Base64 text. The import chain
 * reverses this through file, decrypt, JSON parse and Import into an ActionNodeSet. GenerateNode
 * then runs two passes: it first creates every node by reflection and indexes it by id, then
 * assigns parameter values, so a parameter can name another node by id whatever its list position.
 * String and int parameters may hold [ap:Name] tags that are resolved through GlobalParameter.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using Torrelix.AutoGuide.ActionNode;
using System.Text.RegularExpressions;
using MiniJSON;

namespace Torrelix.AutoGuide
{
    public static class ActionNodeConverter
    {
        /// <summary>
        /// Encrypt and Decrypt both read this array as the key, and the IV below is the same array,
        /// so text only round-trips while both keep using these shared bytes.
        /// </summary>
        private static readonly byte[] ENCRYPT_KEY = Encoding.UTF8.GetBytes("ENCRYPT_KEY_HERE");
        private static readonly byte[] ENCRYPT_VECTOR = ENCRYPT_KEY;

        /// <summary>
        /// Used only as a presence test; the greedy ".*" lets a match run to the last "]" in the
        /// string, so it cannot isolate a single tag.
        /// </summary>
        public static Regex GLOBAL_PARAMETER_PATTERN = new Regex(@"\[ap:.*]");
        /// <summary>
        /// Pulls out the tag name: the shortest run of non-whitespace after "[ap:" and before a
        /// "]", e.g. "a [ap:Foo] b" gives "Foo".
        /// </summary>
        public static Regex GLOBAL_PARAMETER_PATTERN_GREP = new Regex(@"(?<=\[ap:)\S+?(?=])");
        /// <summary>
        /// Rebuilds the exact tag text from a name so string.Replace can remove every copy of that
        /// tag.
        /// </summary>
        public static string GLOBAL_PARAMETER_FORMAT = @"[ap:{0}]";

        /// <summary>
        /// A flat node list plus the ids of the start and end nodes; GenerateNode requires both ids
        /// to appear in NodeList.
        /// </summary>
        public struct ActionNodeSet
        {
            public List<ActionNodeInfo> NodeList;
            public int FirstNodeId;
            public int LastNodeId;
        }

        /// <summary>
        /// 暗号化処理
        /// </summary>
        public static string Encrypt(string text)
        {
            // PKCS7 padding pads input of any length to a multiple of 16 bytes; the result is
            // Base64 so it can be stored as plain text.
            var rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.KeySize = 128;
            rijndael.BlockSize = 128;
            rijndael.Key = ENCRYPT_KEY;
            rijndael.IV = ENCRYPT_VECTOR;

            var encryptor = rijndael.CreateEncryptor();
            var encryptBytes = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(encryptor.TransformFinalBlock(encryptBytes, 0, encryptBytes.Length));
        }

        //復号化
        public static string Decrypt(string cryptedText)
        {
            var rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.KeySize = 128;
            rijndael.BlockSize = 128;

            // These settings must mirror Encrypt exactly. Input that is not Base64 throws
            // FormatException here, and a wrong key or damaged data normally fails on padding with
            // CryptographicException.
            var cryptedBytes = Convert.FromBase64String(cryptedText);
            rijndael.Key = ENCRYPT_KEY;
            rijndael.IV = ENCRYPT_VECTOR;

            var decryptor = rijndael.CreateDecryptor();
            var decryptBytes = decryptor.TransformFinalBlock(cryptedBytes, 0, cryptedBytes.Length);
            return Encoding.UTF8.GetString(decryptBytes);
        }

        /// <summary>
        /// The key names written here must match the ones Import reads back.
        /// </summary>
        public static void ExportToPath(string path, ActionNodeSet nodeInfo)
        {
            var exportData = new Dictionary<string, object>();
            var list = new List<object>();

            foreach (var info in nodeInfo.NodeList)
            {
                var node = new Dictionary<string, object>();

                node.Add("id", info.Id);
                node.Add("node_type", info.NodeType);
                node.Add("pos_x", info.Position.x);
                node.Add("pos_y", info.Position.y);
                // The parameter dictionary is stored as-is, so its values must be types MiniJSON
                // can serialize.
                node.Add("parameter", info.Parameter);

                list.Add(node);
            }

            exportData.Add("list", list);
            exportData.Add("first_node", nodeInfo.FirstNodeId);
            exportData.Add("last_node", nodeInfo.LastNodeId);

            var json = Json.Serialize(exportData);
            // WriteAllText replaces any file already at the path.
            File.WriteAllText(path, Encrypt(json));
        }


        public static void ImportFromPath(string path, out ActionNodeSet nodeSet)
        {
            var cryptText = File.ReadAllText(path);
            ImportFromEncryptText(cryptText, out nodeSet);
        }

        /// <summary>
        /// Each step of the import chain passes its result on unchanged; ImportFromJson lets
        /// callers load unencrypted JSON directly.
        /// </summary>
        public static void ImportFromEncryptText(string cryptText, out ActionNodeSet nodeSet)
        {
            var json = Decrypt(cryptText);
            ImportFromJson(json, out nodeSet);
        }

        public static void ImportFromJson(string jsonText, out ActionNodeSet nodeSet)
        {
            // Throws InvalidCastException if the JSON root is not an object.
            var jsonRoot = (Dictionary<string, object>)Json.Deserialize(jsonText);
            Import(jsonRoot, out nodeSet);
        }

        public static void Import(Dictionary<string, object> jsonRoot, out ActionNodeSet nodeSet)
        {
            var list = (List<object>)jsonRoot["list"];
            var nodeList = new List<ActionNodeInfo>();

            foreach (var source in list)
            {
                var nodeObj = (Dictionary<string, object>)source;
                var nodeInfo = new ActionNodeInfo();

                // Numbers come back from MiniJSON as long or double, so they are reparsed through
                // their text, e.g. id 5 arrives as long 5 and "5" parses to int 5.
                nodeInfo.Id = int.Parse(nodeObj["id"].ToString());
                nodeInfo.NodeType = nodeObj["node_type"].ToString();
                nodeInfo.Position = new Vector2(float.Parse(nodeObj["pos_x"].ToString()), float.Parse(nodeObj["pos_y"].ToString()));
                // A JSON null here gives a null dictionary, which GenerateNode skips.
                nodeInfo.Parameter = (Dictionary<string, object>)nodeObj["parameter"];

                nodeList.Add(nodeInfo);
            }

            nodeSet = new ActionNodeSet
            {
                NodeList = nodeList,
                FirstNodeId = int.Parse(jsonRoot["first_node"].ToString()),
                LastNodeId = int.Parse(jsonRoot["last_node"].ToString())
            };
        }

        public static void GenerateNode(ActionNodeSet nodeSet, out IActionNode firstNode, out IActionNode lastNode)
        {
            var nodeMap = new Dictionary<int, IActionNode>();

            //ノード生成
            foreach (var info in nodeSet.NodeList)
            {
                var type = ActionNodeType.Find(info.NodeType);

                // Only the first constructor is considered. Each argument is the parameter's
                // declared default; a parameter without one reports DBNull.Value.
                var constructor = type.GetConstructors()[0];
                var parameters = constructor.GetParameters();
                var conParams = new object[parameters.Length];

                //コンストラクタへの引数設定
                for (int i = 0; i < parameters.Length; i++)
                {
                    conParams[i] = parameters[i].DefaultValue;
                }

                //リフレクション経由でアクションノードのインスタンスを生成
                IActionNode dataObject;
                if (constructor.GetParameters().Length > 0)
                {
                    dataObject = (IActionNode)Activator.CreateInstance(type, conParams);
                }
                else
                {
                    dataObject = (IActionNode)Activator.CreateInstance(type);
                }

                // Dictionary.Add throws ArgumentException if two nodes share an id.
                nodeMap.Add(info.Id, dataObject);
            }

            //パラメータ適用
            foreach (var info in nodeSet.NodeList)
            {
                // Runs only after every node exists, so references to nodes later in the list
                // resolve.
                if (info.Parameter == null) continue;

                var dataObject = nodeMap[info.Id];
                var dataType = dataObject.GetType();

                foreach (var parameter in info.Parameter)
                {
                    // A public field is looked up first, then a property. If neither exists,
                    // member is null and GetMemberType throws NullReferenceException.
                    var member = (MemberInfo)dataType.GetField(parameter.Key);
                    if (member == null)
                    {
                        member = dataType.GetProperty(parameter.Key);
                    }
                    var memberType = GetMemberType(member);

                    // nodeMap is passed so members typed as nodes receive instances from the first
                    // pass.
                    var value = ConvertFromParameter(memberType, parameter.Value, ref nodeMap);
                    SetMemberValue(dataObject, member, value);
                }
            }

            // Throws KeyNotFoundException if either id has no node.
            lastNode = nodeMap[nodeSet.LastNodeId];
            firstNode = nodeMap[nodeSet.FirstNodeId];
        }

        /// <summary>
        /// 文字列内のグローバルパラメータ表記を値に置き換えて返す
        /// </summary>
        public static string ReplaceParameter(string inputString)
        {
            // Each loop pass takes the first tag name and replaces every copy of that tag,
            // repeating until none remain; e.g. "[ap:A]/[ap:B]" needs two passes. A tag with no
            // name or with whitespace in it gives an empty Match, and Enum.Parse throws
            // ArgumentException, as it does for an unknown name.
            while (GLOBAL_PARAMETER_PATTERN.IsMatch(inputString))
            {
                var tagString = GLOBAL_PARAMETER_PATTERN_GREP.Match(inputString).ToString();
                var pType = (ParameterType)Enum.Parse(typeof(ParameterType), tagString);
                inputString = inputString.Replace(string.Format(GLOBAL_PARAMETER_FORMAT, tagString), GlobalParameter.Get(pType).ToString());
            }

            return inputString;
        }

        #region Private Method
        /// <summary>
        /// パラメータ値を変換する
        /// </summary>
        private static object ConvertFromParameter(Type memberType, object inputValue, ref Dictionary<int, IActionNode> nodeMap)
        {
            // A null input for a Nullable member stays null; non-null values fall through to the
            // branches below.
            if (memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (inputValue == null) return null;
            }

            //配列タイプなら配列に変換
            if (memberType.IsArray)
            {
                // Arrays arrive as MiniJSON lists. Each element is converted recursively with the
                // element type, so an int[] can mix plain numbers and [ap:...] tags.
                var inputList = (List<object>)inputValue;
                var elemType = memberType.GetElementType();
                var array = Array.CreateInstance(elemType, inputList.Count);

                for (int i = 0; i < inputList.Count; i++)
                {
                    array.SetValue(ConvertFromParameter(elemType, inputList[i], ref nodeMap), i);
                }

                return array;
            }

            // Order matters: this check is also true for members declared as object, so those
            // receive a string.
            if (memberType.IsAssignableFrom(typeof(string)))
            {
                inputValue = ReplaceParameter(ValidTypeCheck<string>(inputValue));
                return ValidTypeCheck<string>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(int)))
            {
                // Unlike strings, only the first tag is used and the whole value is replaced by
                // the global value; any surrounding text is dropped before conversion.
                if (inputValue != null && GLOBAL_PARAMETER_PATTERN.IsMatch(inputValue.ToString()))
                {
                    var tagString = GLOBAL_PARAMETER_PATTERN_GREP.Match(inputValue.ToString()).ToString();
                    var pType = (ParameterType)Enum.Parse(typeof(ParameterType), tagString);
                    inputValue = GlobalParameter.Get(pType);
                }

                return ValidTypeCheck<int>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(float)))
            {
                return ValidTypeCheck<float>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(bool)))
            {
                return ValidTypeCheck<bool>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(Vector2)))
            {
                // Expects comma-separated text, e.g. "1.5,2" gives (1.5, 2). Extra parts are
                // ignored, and too few throw IndexOutOfRangeException.
                var vector = ToArrayFromString<float>(inputValue.ToString(), ',');
                return new Vector2(vector[0], vector[1]);
            }
            else if (memberType.IsAssignableFrom(typeof(Vector3)))
            {
                var vector = ToArrayFromString<float>(inputValue.ToString(), ',');
                return new Vector3(vector[0], vector[1], vector[2]);
            }
            else if (memberType.IsEnum)
            {
                // Enum.Parse accepts a member name or a numeric string.
                return Enum.Parse(memberType, inputValue.ToString());
            }
            else if (memberType.IsAssignableFrom(typeof(NPCElement)))
            {
                // Members of this type are set to null whatever the input.
                return null;
            }
            else if (memberType.IsAssignableFrom(typeof(DialogFocusActionNode.DialogInfo)))
            {
                // Expects "Target,text": the first part names a FindDialogTarget value, and the
                // second has tags resolved. Text after a second comma is dropped, e.g. "A,b,c"
                // keeps only "b".
                var package = inputValue.ToString().Split(',');
                var dialogInfo = new DialogFocusActionNode.DialogInfo();
                dialogInfo.ComponentType = (DialogFocusActionNode.FindDialogTarget)Enum.Parse(typeof(DialogFocusActionNode.FindDialogTarget), package[0].ToString());
                dialogInfo.TargetParameter = ReplaceParameter(package[1]);
                return dialogInfo;
            }
            else if (memberType.IsAssignableFrom(typeof(IActionNode))
                || (memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(IDeliverablesAction<>)))
            {
                // Node references are stored as ids; an id with no node yields null rather than an
                // exception.
                if (inputValue == null) return null;

                var id = ValidTypeCheck<int>(inputValue);
                if (nodeMap == null || !nodeMap.ContainsKey(id)) return null;

                return nodeMap[id];
            }

            // Unhandled types return null, which the caller then writes into the member,
            // overwriting whatever the constructor set.
            return null;
        }

        /// <summary>
        /// Splits the text and converts each piece with ValidTypeCheck, so the result has one
        /// element per separator-delimited part.
        /// </summary>
        public static T[] ToArrayFromString<T>(string value, char splitCharacter)
        {
            var stringArray = value.ToString().Split(splitCharacter);
            var valueArray = new T[stringArray.Length];

            for (int i = 0; i < valueArray.Length; i++)
            {
                valueArray[i] = ValidTypeCheck<T>(stringArray[i]);
            }

            return valueArray;
        }


        /// <summary>
        /// Returns the value unchanged if it is already T; otherwise Convert.ChangeType converts
        /// it, e.g. long 7 becomes int 7. Null converted to a value type throws
        /// InvalidCastException, and an out-of-range number throws OverflowException.
        /// </summary>
        public static T ValidTypeCheck<T>(object value)
        {
            return (!(value is T)) ? (T)Convert.ChangeType(value, typeof(T)) : (T)value;
        }


        /// <summary>
        /// Returns null for member kinds other than these four.
        /// </summary>
        public static Type GetMemberType(MemberInfo member)
        {
            MemberTypes mt = member.MemberType;
            if (mt == MemberTypes.Field)
                return ((FieldInfo)member).FieldType;
            if (mt == MemberTypes.Method)
                return ((MethodInfo)member).ReturnType;
            if (mt == MemberTypes.Property)
                return ((PropertyInfo)member).PropertyType;
            if (mt == MemberTypes.Event)
                return ((EventInfo)member).EventHandlerType;
            else
                return null;
        }

        /// <summary>
        /// Methods and events are silently ignored; only fields and properties are written.
        /// </summary>
        public static void SetMemberValue(object dataObject, MemberInfo member, object value)
        {
            MemberTypes mt = member.MemberType;
            if (mt == MemberTypes.Field)
                ((FieldInfo)member).SetValue(dataObject, value);
            else if (mt == MemberTypes.Property)
                ((PropertyInfo)member).SetValue(dataObject, value, null);
        }

        /// <summary>
        /// Yields null for anything other than a field or property.
        /// </summary>
        public static object GetMemberValue(object dataObject, MemberInfo member)
        {
            object value = null;
            MemberTypes mt = member.MemberType;
            if (mt == MemberTypes.Field)
                value = ((FieldInfo)member).GetValue(dataObject);
            else if (mt == MemberTypes.Property)
                value = ((PropertyInfo)member).GetValue(dataObject, null);
            return value;
        }

        /// <summary>
        /// A null value becomes default(T). A non-null value of another type, such as a boxed long
        /// read as int, throws InvalidCastException.
        /// </summary>
        public static T GetMemberValue<T>(object dataObject, MemberInfo member)
        {
            object value = GetMemberValue(dataObject, member);
            if (value == null)
                value = default(T);
            return (T)value;
        }
        #endregion Private Method
    }
}

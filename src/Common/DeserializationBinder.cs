/*
 * Resolves serialized types whose assembly or type names have changed by rewriting the "type,
 * assembly" string before lookup. BindToType joins the two names, runs every registered regex rule
 * over the result in registration order, then resolves it with Type.GetType. When a binder is
 * wrapped, it receives the resolved names and its answer is returned instead. The rule list is
 * static, so rules added through AddAssembly or AddType apply to every instance and must be added
 * before deserialization starts.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Help to deserialize class that were saved with a different 
    /// version number.
    /// </summary>
    public class DeserializationBinder : SerializationBinder
    {
        /// <summary>
        /// Optional inner binder; when set, its result replaces the type found here, even when it
        /// returns null.
        /// </summary>
        private SerializationBinder _Binder;

        public static string Unversion(string versioned)
        {
            return _Unversion.Replace(versioned, ", ${assembly}");
        }

        /// <summary>
        /// Optional: You can pass a target assembly where all the types
        /// must come from.
        /// </summary>
        public static void AddAssembly(string assembly)
        {
            s_ReplaceList.Add(new ReplaceAssembly(assembly));
        }

        /// <summary>
        /// Replace assemblies that have been renamed
        /// </summary>
        /// <param name="oldAssembly">Old name</param>
        /// <param name="newAssembly">New name</param>
        public static void AddAssembly(string oldAssembly, string newAssembly)
        {
            s_ReplaceList.Add(new ReplaceAssembly(oldAssembly, newAssembly));
        }

        /// <summary>
        /// Replace type that have been renamed
        /// </summary>
        /// <param name="oldType">Old type name</param>
        /// <param name="newType">New type name</param>
        public static void AddType(string oldType, string newType)
        {
            // oldType is a regex pattern matched against the whole "type, assembly" string, and
            // newType is its replacement text.
            s_ReplaceList.Add(new ReplaceType(oldType, newType));
        }

        public DeserializationBinder() : base()
        {
        }

        public DeserializationBinder(SerializationBinder binder) : this()
        {
            _Binder = binder;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            string type = typeName + ", " + assemblyName;
            foreach (Replace r in s_ReplaceList)
            {
                // Each rule works on the output of the one before, so later rules see names
                // already rewritten.
                type = r.From.Replace(type, r.To);
            }

            Type tryType = Type.GetType(type);
            if (tryType != null)
            {
                // The inner binder then sees the rewritten names rather than the saved ones.
                assemblyName = tryType.Assembly.FullName;
                typeName = tryType.FullName;
            }
            if (_Binder != null)
            {
                tryType = _Binder.BindToType(assemblyName, typeName);
            }
            return tryType;
        }

        private static Regex _Unversion = new Regex(", (?<assembly>[^,]*?), Version=[^,]*?, Culture=[^,]*?, PublicKeyToken=(?:null|[0-9a-fA-F]*)", RegexOptions.Compiled);
  
        private abstract class Replace
        {
	        private Regex _From;

            public Regex From { get { return _From; } }

            public string To { get { return _To; } }

            private string _To = String.Empty;

            public Replace(string from, string to)
            {
                _From = new Regex(from, RegexOptions.Compiled);
                _To = to;
            }
        }
        private class ReplaceAssembly : Replace
        {
            /// <summary>
            /// The name is spliced into the pattern unescaped, so characters such as dots keep
            /// their regex meaning.
            /// </summary>
            public ReplaceAssembly(string assembly)
                : base(", (?<assembly>" + assembly + "), Version=[^,]*?, Culture=[^,]*?, PublicKeyToken=(?:null|[0-9a-fA-F]*)", ", " + assembly)
            {
            }

            public ReplaceAssembly(string oldAssembly, string newAssembly)
                : base(", (?<assembly>" + oldAssembly + "), Version=[^,]*?, Culture=[^,]*?, PublicKeyToken=(?:null|[0-9a-fA-F]*)", ", " + newAssembly)
            {
            }
        }

        private class ReplaceType : Replace
        {
            public ReplaceType(string oldType, string newType)
                : base(oldType, newType)
            {
            }
        }

        /// <summary>
        /// Shared by all instances; nothing here removes a rule once added.
        /// </summary>
        private static List<Replace> s_ReplaceList = new List<Replace>();
    }
}

/*
 * Resolves serialized types while ignoring the version of non-framework assemblies. BindToType
 * strips the assembly part of every name not starting with mscorlib, System or Microsoft.
 * FindTypeGeneric then rebuilds generic names by resolving each bracketed type argument
 * recursively and putting back its assembly-qualified name. FindTypeSimple tries the bare name,
 * then the instance target assemblies, then the static ones. When a binder is wrapped, its answer
 * overrides the result.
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
    public class DeserializationBinder2 : SerializationBinder
    {
        private SerializationBinder _Binder;
        /// <summary>
        /// Set only by the params constructor, so an instance holds target names or an inner
        /// binder, never both.
        /// </summary>
        private IEnumerable<string> _TargetAssemblyNames;

        public static string Unversion(string typeName)
        {
            return _Unversion.Replace(typeName, String.Empty);
        }

        public static ICollection<string> TargetAssemblyNames
        {
            get
            {
                // Created on first access; until then FindTypeSimple skips the shared list.
                if (_StaticTargetAssemblyNames == null)
                {
                    _StaticTargetAssemblyNames = new List<string>();
                }
                return _StaticTargetAssemblyNames;
            }
        }

        public DeserializationBinder2()
            : base()
        {
        }

        public DeserializationBinder2(params string[] targetAssemblyNames)
        {
            _TargetAssemblyNames = targetAssemblyNames;
        }

        public DeserializationBinder2(SerializationBinder binder)
            : this()
        {
            _Binder = binder;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // With the assembly part removed, each type, generic arguments included, is looked up
            // in the calling assembly and mscorlib, then in the target assemblies.
            typeName = _Unversion.Replace(typeName, String.Empty);
            Type tryType = FindTypeGeneric(typeName);
            if (_Binder != null)
            {
                // The inner binder gets the original assembly name but the stripped type name.
                tryType = _Binder.BindToType(assemblyName, typeName);
            }
            return tryType;
        }

        private Type FindTypeGeneric(string typeName)
        {
            // Example: for "List`1[[Ns.Foo]]", start points at the second '[' and end at the first
            // ']' of "]]". So targs is "[Ns.Foo]" and newTypeName keeps "List`1[".
            int start = typeName.IndexOf("[[") + 1;
            if (start > 0)
            {
                int end = typeName.LastIndexOf("]]") + 1;
                string targs = typeName.Substring(start, end - start);

                string newTypeName = typeName.Substring(0, start);

                // count tracks bracket depth inside targs, so only top-level arguments are split
                // off, and a nested generic reaches the recursive call whole.
                int count = 0;
                int argumentStart = 0;
                int copyFrom = 0;
                for (int i = 0; i < targs.Length; i++)
                {
                    char c = targs[i];
                    if (c == '[')
                    {
                        count++;
                        if (count == 1)
                        {
                            argumentStart = i + 1;
                            // Copies the text since the last argument, e.g. "[" for the first
                            // argument or "],[" between two.
                            newTypeName += targs.Substring(copyFrom, argumentStart - copyFrom);
                        }
                    }
                    if (c == ']')
                    {
                        count--;
                        if (count == 0)
                        {
                            string subname = targs.Substring(argumentStart, i - argumentStart);
                            Type t = FindTypeGeneric(subname);
                            if (t != null)
                            {
                                newTypeName += t.AssemblyQualifiedName;
                            }
                            // copyFrom lands on the closing ']', so the next copy starts with it.
                            copyFrom = i;
                        }
                    }
                }
                // end - 1 is the first ']' of the final "]]", so the closing brackets are appended
                // back, giving "List`1[[Ns.Foo, Lib, Version=...]]".
                typeName = newTypeName + typeName.Substring(end - 1);
            }

            return FindTypeSimple(typeName);
        }

        private Type FindTypeSimple(string typeName)
        {
            // A name that still carries a framework assembly, or a rebuilt generic name, can
            // resolve here directly.
            Type tryType = Type.GetType(typeName);
            if (tryType != null)
            {
                return tryType;
            }

            if (_TargetAssemblyNames != null)
            {
                foreach (string targetAssemblyName in _TargetAssemblyNames)
                {
                    tryType = Type.GetType(typeName + ", " + targetAssemblyName);
                    if (tryType != null)
                    {
                        return tryType;
                    }
                }
            }

            // Shared names are tried last, after the instance's own ones.
            if (_StaticTargetAssemblyNames != null)
            {
                foreach (string targetAssemblyName in _StaticTargetAssemblyNames)
                {
                    tryType = Type.GetType(typeName + ", " + targetAssemblyName);
                    if (tryType != null)
                    {
                        return tryType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the first binder's pattern, this removes the assembly name too, leaving only the
        /// type name. The lookahead leaves framework assemblies untouched.
        /// </summary>
        private static Regex _Unversion = new Regex(", (?<assembly>(?!mscorlib|System|Microsoft)[^,]+?), Version=[^,]*?, Culture=[^,]*?, PublicKeyToken=(?:null|[0-9a-fA-F]*)", RegexOptions.Compiled);
        private static List<string> _StaticTargetAssemblyNames = null;
    }
}

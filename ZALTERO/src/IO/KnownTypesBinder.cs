using System;
using System.Runtime.Serialization;

namespace ZALTERO.IO
{
	/// <summary>
	/// Lets a BinaryFormatter read only the types that the program's files hold: the program's own classes, and
	/// values and collections of the framework; any other type in a file stops the load before it is made.
	/// </summary>
	public class KnownTypesBinder : SerializationBinder
	{
		private static readonly string[] ownAssemblies = { "ZALTERO", "ZALTERO.GUI", "LorriLio", "CenterSpace.NMath.Core", "PowerMarker" };
		private static readonly string[] frameworkAssemblies = { "mscorlib", "System", "System.Drawing" };
		private static readonly string[] frameworkNamespaces = { "System", "System.Collections", "System.Collections.Generic", "System.Collections.Specialized", "System.Globalization", "System.Drawing", "System.IO" };

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if(type == null || !IsKnown(type))
				throw new SerializationException("The file holds a type that the program does not read: " + typeName);
			return type;
		}

		private static bool IsKnown(Type type)
		{
			if(type.HasElementType)
				return IsKnown(type.GetElementType());
			if(type.IsGenericType && !type.IsGenericTypeDefinition)
			{
				foreach(Type argument in type.GetGenericArguments())
					if(!IsKnown(argument))
						return false;
				return IsKnown(type.GetGenericTypeDefinition());
			}
			if(Array.IndexOf(ownAssemblies, type.Assembly.GetName().Name) >= 0)
				return true;
			return Array.IndexOf(frameworkAssemblies, type.Assembly.GetName().Name) >= 0 && !typeof(Delegate).IsAssignableFrom(type)
				&& type.FullName != "System.DelegateSerializationHolder" && Array.IndexOf(frameworkNamespaces, type.Namespace) >= 0;
		}
	}
}

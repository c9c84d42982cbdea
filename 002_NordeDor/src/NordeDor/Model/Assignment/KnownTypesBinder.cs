/*
 * Shortens type names for Json.NET type handling. A type listed in KnownTypes is written under its
 * dictionary key with no assembly name and is read back by that key. Any other type is written
 * fully qualified. On read, such a type is resolved only if its assembly belongs to a known type
 * or to this binder. KnownTypes must be set before the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace NordeDor.Model.Assignment
{
	public class KnownTypesBinder : SerializationBinder
	{
		public IDictionary<string, System.Type> KnownTypes { get; set; }

		public override void BindToName(System.Type serializedType, out string assemblyName, out string typeName)
		{
			// If several keys map to the same type, the first one the dictionary enumerates is
			// used.
			var known = KnownTypes.Where(a => a.Value == serializedType).ToList();
			if (known.Any())
			{
				var type = known.First();
				assemblyName = null;
				typeName = type.Key;
			}
			else
			{
				assemblyName = serializedType.Assembly.FullName;
				typeName = serializedType.FullName;
			}
		}

		public override System.Type BindToType(string assemblyName, string typeName)
		{
			// An empty assembly name marks a short key; an unknown key yields null.
			if (string.IsNullOrEmpty(assemblyName))
				return KnownTypes.Where(t => t.Key == typeName).Select(t => t.Value).FirstOrDefault();

			var type = System.Type.GetType($"{typeName}, {assemblyName}");
			if (type == null)
				return null;

			var allowedAssemblies = KnownTypes.Values
				.Select(t => t.Assembly)
				.Concat(new[] { typeof(KnownTypesBinder).Assembly });

			// Types from any other assembly resolve to null.
			return allowedAssemblies.Contains(type.Assembly) ? type : null;
		}
	}
}

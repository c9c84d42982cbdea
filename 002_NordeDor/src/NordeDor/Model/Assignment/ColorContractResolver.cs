/*
 * Tells Json.NET how to handle Color values. When reading, it rebuilds a Color from its R, G, B
 * and A properties through an override creator. When writing, it skips the Color's Value property.
 * DefaultContractResolver caches contracts per resolver instance, so sharing the static Instance
 * avoids building the Color contract again.
 */
using System.Reflection;
using Corale.Colore.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace NordeDor.Model.Assignment
{
	internal class ColorContractResolver : DefaultContractResolver
	{
		public static readonly ColorContractResolver Instance = new ColorContractResolver();

		protected override JsonObjectContract CreateObjectContract(System.Type objectType)
		{
			JsonObjectContract contract = base.CreateObjectContract(objectType);
			if (objectType == typeof(Color))
			{
				// The creator receives its arguments in the order of the Add calls below, so
				// indexes 0 to 3 are R, G, B and A; the two lists must stay in step.
				contract.OverrideCreator = param => new Color((byte)param[0], (byte)param[1], (byte)param[2], (byte)param[3]);
				contract.CreatorParameters.Add(contract.Properties["R"]);
				contract.CreatorParameters.Add(contract.Properties["G"]);
				contract.CreatorParameters.Add(contract.Properties["B"]);
				contract.CreatorParameters.Add(contract.Properties["A"]);
			}
			return contract;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);
			// Value is left out so only the four channels are written, and those are all the
			// creator needs to rebuild the color.
			if (property.DeclaringType == typeof(Color) && property.PropertyName == nameof(Color.Value))
			{
				property.Ignored = true;
			}
			return property;
		}
	}
}

/*
 * A JSON.NET converter that claims every type and reads each token by deserializing it again with
 * lenient settings. Null values are skipped, and conversion errors are logged with the member left
 * at its default value. Writing through this converter always throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Serialization;

namespace IQ
{
	public class FBResponseConverter : JsonConverter
	{
		
		private JsonSerializerSettings settings;
		
		public FBResponseConverter ()
		{
			settings = new JsonSerializerSettings ();
			settings.NullValueHandling = NullValueHandling.Ignore;
			// Marking the error handled lets deserialization go on instead of stopping at one bad
			// member.
			settings.Error = delegate(object sender, ErrorEventArgs e) {
				UnityEngine.Debug.LogWarning (String.Format ("Error converting value of {0}.{1}. Verify that value is properly assigned. Continuing with default value.", e.CurrentObject, e.ErrorContext.Member));
				e.ErrorContext.Handled = true;
			};
		}
		public override bool CanConvert (Type objectType)
		{
			return true;
		}
		
		public Type GetTypeByName (string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (var type in asm.GetTypes()) {
					if (type.FullName.ToLower () == name.ToLower ()) {
						return type;
					}
				}
			}
			return null;
		}

		public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			
			// The nested call uses only settings, which list no converters, so it does not come
			// back into this converter.
			return JsonConvert.DeserializeObject (JToken.Load (reader).ToString (), objectType, settings);
		}
		
		/// <summary>
		/// Deserializes the token as aType and wraps it with messageType as the path; the cast
		/// throws if the result is not FBData.
		/// </summary>
		private FBMessage CreateMessage (Type aType, string messageType, JsonSerializer serializer, JToken reader)
		{
			var m = JsonConvert.DeserializeObject (reader.ToString (), aType, settings);
			return new FBMessage (messageType, (FBData)m);
		}

		public override bool CanWrite {
			get {
				return true;
			}
		}

		public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException ("Writing JSON is not supported by this converter.");
		}

		public FBMessage GetMessage (string aResponse)
		{
			// Passing this converter makes the top-level read go through ReadJson with the lenient
			// settings.
			var m = JsonConvert.DeserializeObject<FBMessage>(aResponse, this);
			return m;
		}

		public FBData GetMessage<T>(string aResponse) where T : FBData {
			return JsonConvert.DeserializeObject(aResponse, typeof(T), settings) as T;
		}

	}
}

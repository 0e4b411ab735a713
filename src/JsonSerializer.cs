using System.Collections.Generic;

public static class JsonSerializer
{
	/// <summary>
	/// The members of a flat JSON object ({"result":"success","data":"..."}) as text: a string as its value,
	/// anything else (number, bool, object) as its JSON text, null as null. Null when json is not an object.
	/// </summary>
	public static Dictionary<string, string> ToDictionary(string json)
	{
		try
		{
			using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object)
					return null;
				Dictionary<string, string> dict = new Dictionary<string, string>();
				foreach (System.Text.Json.JsonProperty p in doc.RootElement.EnumerateObject())
				{
					switch (p.Value.ValueKind)
					{
						case System.Text.Json.JsonValueKind.String:
							dict[p.Name] = p.Value.GetString();
							break;
						case System.Text.Json.JsonValueKind.Null:
							dict[p.Name] = null;
							break;
						default:
							dict[p.Name] = p.Value.GetRawText();
							break;
					}
				}
				return dict;
			}
		}
		catch (System.Exception)
		{
			return null;
		}
	}
}

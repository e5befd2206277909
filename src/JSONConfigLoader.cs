/*
 * Turns a JSON config table into string rows and answers lookups by id or by field matches.
 * loadConfig must run first: it keeps every row in file order for the scanning readers and indexes
 * the first row of each id for getString and getInt. Every other reader goes through Column, which
 * picks rows with a predicate and reads one field from each, then converts with ToInt or ToFloat.
 * Loading a second file appends its rows, and an id seen before keeps its earlier first row.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Loads Resources/Config/{name}.json, an array of rows that each have an "id". Every value is kept as
/// a string (numbers in invariant culture, lists joined by ","). A missing row or field reads as ""
/// or 0.
/// </summary>
public class JSONConfigLoader : MonoBehaviour {
  // id -> field -> value, from the first row of each id.
  private MultiKeyDictionary<string, string, string> firstRows = new MultiKeyDictionary<string, string, string>();
  private List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

  public void loadConfig(string name) {
    TextAsset asset = Resources.Load("Config/" + name, typeof(TextAsset)) as TextAsset;
    // A missing file leaves asset null and this line throws; each array element must be an object,
    // or the cast fails.
    foreach (JObject json in JArray.Parse(asset.text)) {
      Dictionary<string, string> row = new Dictionary<string, string>();
      foreach (JProperty property in json.Properties()) {
        // A list [1, 2.5] is stored as "1,2.5"; an object value, or a list holding one, fails the
        // JValue cast in AsString.
        row[property.Name] = property.Value is JArray list ? string.Join(",", list.Select(AsString)) : AsString(property.Value);
      }
      rows.Add(row);
      // A row without "id" throws here, and later rows with an id already seen are reached only by
      // the scanning readers.
      if (!firstRows.ContainsKey(row["id"])) {
        firstRows.Add(row["id"], row);
      }
    }
  }

  public string getString(string id, string field) {
    return firstRows.ContainsKey(id, field) ? firstRows[id][field] : "";
  }

  /// <summary>
  /// Values go through float and are truncated: "12.7" gives 12, "-3.9" gives -3, and "" or "abc"
  /// gives 0.
  /// </summary>
  public int getInt(string id, string field) {
    return ToInt(getString(id, field));
  }

  public string[] getStrings(string id, string field) {
    return Column(field, row => row["id"] == id).ToArray();
  }

  public int[] getInts(string id, string field) {
    return Column(field, row => row["id"] == id).Select(ToInt).ToArray();
  }

  public int getIntByFields(string id, string matchField, string matchValue, string field) {
    return ToInt(GetStringsByField(id, field, matchField, matchValue).FirstOrDefault() ?? "");
  }

  public int[] getIntArrayByFields(string id, string matchField, string matchValue, string field) {
    return List(id, matchField, matchValue, field).Select(ToInt).ToArray();
  }

  public float[] getFloatArrayByFields(string id, string matchField, string matchValue, string field) {
    return List(id, matchField, matchValue, field).Select(ToFloat).ToArray();
  }

  /// <summary>
  /// Unlike getIntByFields, the field to read comes before matchField and matchValue here.
  /// </summary>
  public int[] GetIntsByField(string id, string field, string matchField, string matchValue) {
    return GetStringsByField(id, field, matchField, matchValue).Select(ToInt).ToArray();
  }

  public string[] GetStringsByField(string id, string field, string matchField, string matchValue) {
    // A row lacking matchField reads it as "", so a matchValue of "" also picks such rows.
    return Column(field, row => row["id"] == id && Get(row, matchField) == matchValue).ToArray();
  }

  public int[] GetUniqueIntsFromColumn(string column, string matchField, string matchValue) {
    return Column(column, row => Get(row, matchField) == matchValue).Select(ToInt).Distinct().ToArray();
  }

  public string[] GetStringsFromColumn(string column, bool skipEmpty) {
    return Column(column, row => true).Where(value => !skipEmpty || value != "").ToArray();
  }

  /// <summary>
  /// An empty match dictionary accepts every row, giving the field of the first row.
  /// </summary>
  public string GetString(string field, Dictionary<string, string> match) {
    return GetStrings(field, match).FirstOrDefault() ?? "";
  }

  public int GetInt(string field, Dictionary<string, string> match) {
    return ToInt(GetString(field, match));
  }

  public string[] GetStrings(string field, Dictionary<string, string> match) {
    return Column(field, row => match.All(pair => Get(row, pair.Key) == pair.Value)).ToArray();
  }

  /// <summary>
  /// Rows whose every listed field equals one of that field's values.
  /// </summary>
  public string[] GetStrings(string field, Dictionary<string, string[]> match) {
    // A field given an empty value array matches no row.
    return Column(field, row => match.All(pair => pair.Value.Contains(Get(row, pair.Key)))).ToArray();
  }

  private IEnumerable<string> Column(string field, System.Func<Dictionary<string, string>, bool> match) {
    return rows.Where(match).Select(row => Get(row, field));
  }

  private string[] List(string id, string matchField, string matchValue, string field) {
    string value = GetStringsByField(id, field, matchField, matchValue).FirstOrDefault() ?? "";
    // Empty pieces are dropped, so "" gives an empty array and "3,,4" gives {3, 4}.
    return value.Split(new[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
  }

  private static string Get(Dictionary<string, string> row, string field) {
    string value;
    return row.TryGetValue(field, out value) ? value : "";
  }

  private static string AsString(JToken value) {
    return ((JValue)value).ToString(CultureInfo.InvariantCulture);
  }

  private static int ToInt(string value) {
    return (int)ToFloat(value);
  }

  private static float ToFloat(string value) {
    float number;
    // A failed parse leaves 0; thousands separators are not accepted, so "1,000" also gives 0.
    float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    return number;
  }
}

/*
 * The interface texts in the languages the game offers, read from Resources/Language.txt: a
 * tab-separated table whose first row names the languages and whose first column holds the
 * English texts, which are the keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class Language {

	private string[] languages;
	private Dictionary<string, string[]> texts = new Dictionary<string, string[]>();
	private int column;

	public Language(string path, string language, bool web){
		string[] lines = (Resources.Load("Language") as TextAsset).text.Split('\n');
		languages = lines[0].TrimEnd('\r').Split('\t');
		for(int i = 1; i < lines.Length; i++){
			string[] cells = lines[i].TrimEnd('\r').Split('\t');
			texts[cells[0]] = cells;
		}
		setLanguage(path, language);
	}

	public void setLanguage(string path, string language){
		column = System.Array.IndexOf(languages, language);
	}

	public string getString(string name){
		string[] cells;
		if(column > 0 && texts.TryGetValue(name, out cells) && column < cells.Length)
			return cells[column];
		return name;
	}

	/// <summary>
	/// Translates each word on its own, so numbers stay: "TIER 2" becomes getString("TIER") + " 2".
	/// </summary>
	public string getStringSplit(string name){
		string[] words = name.Split(' ');
		for(int i = 0; i < words.Length; i++)
			words[i] = getString(words[i]);
		return string.Join(" ", words);
	}
}

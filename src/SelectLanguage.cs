/*
 * Applies the saved interface language to the current scene. Init loads three fonts from
 * Resources, reads the language from PlayerPrefs, builds the shared Language lookup LMan and calls
 * findStaticText. findStaticText caches every Text tagged "Labels" plus the scene name, together
 * with its text at load time. changeLanguage always translates from those cached originals, so
 * switching language repeatedly never translates an already translated string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SelectLanguage : MonoBehaviour {

	public string languageFile;

	private static Text[] tempLabelUI;
	private static string[] permanentLabel;

	public static Language LMan;
	private static string currentLang;
	private string lang;

	public static int length;
	public static Font rus;
	public static Font eng;
	public static Font esp;

	public static Material rusM;
	public static Material engM;
	public static Material espM;

	public bool Init(){
		rus= Resources.Load("PRST")as Font;
		eng= Resources.Load("talldark") as Font;
		esp= Resources.Load("TallLean") as Font;
		rusM=rus.material;
		engM=eng.material;
		espM=esp.material;
		try{
		currentLang=PlayerPrefs.GetString("Language");
		LMan=new Language(string.Empty,currentLang,false);
		findStaticText();
		}catch(System.Exception err){
			PluginManager.handleException(err.StackTrace.ToString());
		}
		return true;
	}

	public void findStaticText(){
		try{
		// A tagged object without a Text leaves a null slot in tempLabelUI.
		length=GameObject.FindGameObjectsWithTag("Labels"+Application.loadedLevelName).Length;
		tempLabelUI=new Text[length];
		permanentLabel=new string[length];
		if(length!=0){
			for(int a=0;a<length;a++){
				if((GameObject.FindGameObjectsWithTag("Labels"+Application.loadedLevelName)[a].GetComponent<Text>())){
					tempLabelUI[a]=GameObject.FindGameObjectsWithTag("Labels"+Application.loadedLevelName)[a].GetComponent<Text>();
					permanentLabel[a]=tempLabelUI[a].text;
				}
			}
		}
		changeFont();
		changeLanguage();
		}catch(System.Exception err){PluginManager.handleException(err.StackTrace.ToString());}
	}

	/// <summary>
	/// The clicked object's name is the language name; it is saved so Init restores it next time.
	/// </summary>
	public void chooseLanguage(GameObject g){
		try{
		PlayerPrefs.SetString("Language",g.name);
		currentLang=g.name;
		LMan.setLanguage(string.Empty,currentLang);
		changeFont();
		changeLanguage();
		}catch(System.Exception err){PluginManager.handleException(err.StackTrace.ToString());}
	}

	public static void changeLanguage(){
		try{
		for(int i=0;i<tempLabelUI.Length;i++){
			if(tempLabelUI[i]==null)
				continue;
			// Labels containing SCENARIO or TIER go through getStringSplit instead of a plain
			// lookup.
			if (Regex.IsMatch(permanentLabel[i], "SCENARIO") || Regex.IsMatch(permanentLabel[i], "TIER"))
				tempLabelUI[i].text=LMan.getStringSplit(permanentLabel[i]);
			else
				tempLabelUI[i].text=LMan.getString((permanentLabel[i]));
		}
		}catch(System.Exception err){PluginManager.handleException(err.StackTrace.ToString());}
	}

	public static string translate(string text) {
		try{
		// Re-applies the current language before each lookup; messageTranslate skips this step.
		LMan.setLanguage(string.Empty,currentLang);
		}catch(System.Exception err){
			PluginManager.handleException(err.StackTrace.ToString());
		}
		return LMan.getString(text);
	}

	public static string messageTranslate(string text){
		return LMan.getString(text);
	}

	/// <summary>
	/// Russian text gets the rus font and the listed European languages get the esp font. Any other
	/// language, including an empty saved value, gets the eng font.
	/// </summary>
	public static void changeFont(Text t){
		try{
			if(currentLang=="Russian"){
				t.font=rus;
			}else if(currentLang=="Czech" || currentLang=="Spanish" || currentLang=="German" || currentLang=="Portuguese" || currentLang=="French" || currentLang=="Turkish" || currentLang=="Italian"){
				t.font=esp;
			}else{
				t.font=eng;
			}
		}catch(System.Exception err){PluginManager.handleException(err.StackTrace.ToString());}
	}

	public void changeFont(){
		try{
		for(int a=0;a<length;a++){
			if(tempLabelUI[a]==null)
				continue;
			if(currentLang=="Russian"){
				tempLabelUI[a].font=rus;
			}else if(currentLang=="Czech"||currentLang=="Spanish"||currentLang=="German"||currentLang=="Portuguese"||currentLang=="French"||currentLang=="Turkish"||currentLang=="Italian"){
				tempLabelUI[a].font=esp;
			}else{
				tempLabelUI[a].font=eng;
			}
		}
		}catch(System.Exception err){PluginManager.handleException(err.StackTrace.ToString());}
	}
}

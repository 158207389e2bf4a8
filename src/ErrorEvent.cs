/*
 * Turns a numeric error code into an English or Russian message and opens an error window showing
 * the code and that message in the client's language.
 */
using UnityEngine;

public class ErrorEvent : MonoBehaviour {

	public static string GetErrorTxt(int code, lang _lang)
	{
		// Codes without an entry, and any language other than en or ru, fall through to the empty
		// string at the end.
		if (_lang == lang.en)
		{
			// Codes -1 and 112 share one English text but have different Russian texts.
			if(code == -1)
				return "Can't connect to game server";
			else if(code == 0)
				return "Game version needs to be updated";
			else if(code == 1)
				return "Bad login or password input";
			else if(code == 2)
				return "Registration failed";
			else if(code == 3)
				return "Connection lost";
			else if(code == 112)
				return "Can't connect to game server";
			else if(code == 113)
				return "Check you login information";
			else if(code == 114)
				return "Specify the actual registration information";
			else if(code == 666)
				return "You have hacked game, please re-download game from oficial store";

		}else if( _lang == lang.ru)
		{
			if(code == -1)
				return "Не получилось соединиться с сервером";
			else if(code == 0)
				return "Версия клиента устарела";
			else if(code == 1)
				return "Неверный логин или пароль";
			else if(code == 2)
				return "Ошибка регистрации";
			else if(code == 3)
				return "Соединение потеряно";
			else if(code == 112)
				return "Ошибка соединения";
			else if(code == 113)
				return "Проверьте правильность ввода";
			else if(code == 114)
				return "Введите правильную информацию";
			else if(code == 666)
				return "У вас взломанная версия игры, пожалуйста перекачайте игру из официального магазина";
		}
		return string.Empty;
	}

	public static void Code(short id)
	{
		// Loads the ErrorWindow prefab through ResourceManager and names the instance exactly
		// "ErrorWindow" instead of Unity's default clone name. The short id widens to int for the
		// text lookup, and the language is read at call time.
		GameObject win = (GameObject)Instantiate(ResourceManager.Load("ErrorWindow"));
		win.name = "ErrorWindow";
		win.GetComponent<errorWindow>().Init(id, GetErrorTxt(id,staticManager.clinetLang));
	}
}

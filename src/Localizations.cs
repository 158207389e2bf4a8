/*
 * Returns UI text for a key in the client language, English or Russian, by comparing the key
 * against each known string in turn. An unknown key gives "null text" and an unknown language
 * gives "null lang", so a missing entry shows on screen instead of throwing. Keys compare
 * case-sensitively. Several entries are string.Format templates, or prefixes and suffixes that
 * callers join with a value.
 */
using UnityEngine;

public class Localizations : MonoBehaviour {

	public static string Text(string cmd)
	{
		// The language is read on every call with no caching, so changing staticManager.clinetLang
		// affects the very next lookup.
		if(staticManager.clinetLang == lang.en)
		{
			if( cmd == "email")
			{
				return "e-mail";
			}else if( cmd == "password")
			{
				return "password";
			}else if( cmd == "login")
			{
				return "e-mail";
			}else if( cmd == "battleResultsBtn")
			{
				return "Battle results";
			}else if( cmd == "inboxItemsBtn")
			{
				return "Inbox items";
			}else if( cmd == "regaBtn")
			{
				return "Registration";
			}else if( cmd == "backBtn")
			{
				return "Back";
			} else if( cmd == "fireProvisionTitle")
			{
				return "Fire provision (level {0})";
			} else if( cmd == "iceProvisionTitle")
			{
				return "Ice provision (level {0})";
			} else if( cmd == "arcaneProvisionTitle")
			{
				return "Arcane provision (level {0})";
			} else if( cmd == "fireSupplyTitle")
			{
				return "Fire supply (level {0})";
			} else if( cmd == "iceSupplyTitle")
			{
				return "Ice supply (level {0})";
			} else if( cmd == "arcaneSupplyTitle")
			{
				return "Arcane supply (level {0})";
			} else if( cmd == "perMin")
			{
				// Starts with a space so it can follow a number directly: 12 followed by this
				// reads "12 per min".
				return " per min";
			} else if( cmd == "currentSupply")
			{
				return "current supply";
			} else if( cmd == "newSupply")
			{
				return "new supply";
			} else if( cmd == "currentProvision")
			{
				return "current provision";
			} else if( cmd == "maxProvision")
			{
				return "max provision";
			} else if( cmd == "upgradeCost")
			{
				return "upgrade cost";
			} else if( cmd == "upgrading")
			{
				// The trailing newline pushes whatever is appended after it onto the next line.
				return "Upgrading\n";
			} else if( cmd == "unlockSlot")
			{
				// Ends with a space for the value appended after it.
				return "Unlock 3 slots for ";
			} else if( cmd == "upgradeBarUILevel")
			{
				// {0} is the current level and {1} the next; with 3 and 4 it reads "Level 3", then
				// "to level 4" on a second line.
				return "Level {0}\nto level {1}";
			} else if( cmd == "requires")
			{
				return "Requires:";
			} else if( cmd == "upgradeBtn")
			{
				return "UPGRADE:";
			} else if( cmd == "upgradeBarUIMaxLevel")
			{
				return "You have max spell level";
			} else if( cmd == "reward")
			{
				return "REWARD";
			} else if( cmd == "mageLevel")
			{
				return "level: ";
			} else if( cmd == "mageHP")
			{
				return "HP: ";
			} else if( cmd == "discountText")
			{
				// {0} receives the discount value, on the line after the rubies sentence.
				return "Still you can do it using rubies\nYour discount is {0}";
			} else if( cmd == "zone")
			{
				return "zone ";
			} else if( cmd == "mageReqLvl")
			{
				// Ends with a space so the required level number can be appended.
				return "Requires mage´s level ";
			} else if( cmd == "battleBtn")
			{
				return "TO BATTLE!";
			} else if( cmd == "leaderBoardBtn")
			{
				return "Leaderboard";
			} else if( cmd == "buyBtnWithCoin")
			{
				// Unlike "buyBtn", this one is upper case and ends with a space for a price
				// appended after it.
				return "BUY ";
			} else if( cmd == "buyBtn")
			{
				return "Buy";
			} else if( cmd == "buyMoreBtn")
			{
				return "Buy more";
			} else if( cmd == "speedUpBtn")
			{
				return "Speed up";
			} else if( cmd == "placeAt")
			{
				// Has spaces on both sides because it sits between two values.
				return " place at ";
			} else if( cmd == "leagueNotFind")
			{
				return "league not found";
			} else if( cmd == "battleMotivateText1")
			{
				return "Test your might and wisdom in battles against other players and win prizes";
			} else if( cmd == "battleMotivateText2")
			{
				return "Higher league - better prizes!";
			} else if( cmd == "battleWeekPrizeTxt")
			{
				return "This week prizes for your league:";
			} else if( cmd == "rewardGold")
			{
				return "Gold";
			} else if( cmd == "rewardSilver")
			{
				return "Silver";
			} else if( cmd == "rewardBronze")
			{
				return "Bronze";
			} else if( cmd == "mapTitle")
			{
				return "Continue your journey...";
			} else if( cmd == "alsoGet")
			{
				return "You can also get:";
			} else if( cmd == "LeaderboardTitle")
			{
				// LeaderBoard.Init sets its window title from this key.
				return "LEADERBOARDS";
			} else if( cmd == "leaderHonorNeed")
			{
				// LeaderBoard.Init passes the next league's name as {0} and the honor that league
				// needs as {1}.
				return "To achieve {0} you need {1} honor";
			} else if( cmd == "leaderPrizes")
			{
				// LeaderBoard.Init passes the next league's name as {0}.
				return "This week {0} prizes:";
			} else if( cmd == "leaderTime")
			{
				// LeaderBoard appends the readable remaining time after this, so the trailing
				// newline puts the countdown on its own line; Update rebuilds it every frame.
				return "Time remaining: \n";
			} else if( cmd == "battle_Youturn")
			{
				return "Your turn!";
			} else if( cmd == "battle_wait")
			{
				return "wait";
			} else if( cmd == "bookMarkDeck")
			{
				return "Decks";
			} else if( cmd == "bookMarkSpellGrade")
			{
				return "Spell\nUpgrade";
			} else if( cmd == "bookBarUI")
			{
				return "Tap a spell\nto begin upgrading";
			} else if( cmd == "newLvl")
			{
				return "New level ";
			} else if( cmd == "needLvl")
			{
				// {0} is the level required.
				return "Need level {0}";
			} else if( cmd == "learnNewSpell")
			{
				return "Learn new spell";
			} else if( cmd == "learnBtn")
			{
				return "Learn";
			} else if( cmd == "tapToContinie")
			{
				return "tap to continue";
			} else if( cmd == "openBook")
			{
				return "open book";
			} else if( cmd == "dontHaveDecks")
			{
				return "You don't have any ready decks";
			} else if( cmd == "enter")
			{
				return "Enter";
			} else if( cmd == "version")
			{
				// Unlike the fixed texts, this returns staticManager.clientVersion as it stands at
				// call time, in either language.
				return staticManager.clientVersion;
			}  else if( cmd == "rubies")
			{
				return "Rubies";	
			}  else if( cmd == "reciepts")
			{
				return "Reciepts";	
			}  else if( cmd == "resources")
			{
				return "Resources";	
			}  else if( cmd == "youReward")
			{
				return "your reward";
			}  else if( cmd == "victory")
			{
				return "Victory";
			}  else if( cmd == "accept")
			{
				return "Accept";
			}  else if( cmd == "defeat")
			{
				return "Defeat";
			}  else if( cmd == "playAsGuest")
			{
				return "play as guest";
			}  else if( cmd == "exit")
			{
				return "Exit game";
			}  else if( cmd == "option")
			{
				return "Options";
			}  else if( cmd == "fire")
			{
				return "Fire";
			}  else if( cmd == "frost")
			{
				return "Frost";
			}  else if( cmd == "arcane")
			{
				return "Arcane";
			}  else if( cmd == "NotEquip")
			{
				// These keys match InventoryType member names, because ItemComponent looks up
				// item.InvType.ToString(). Renaming an enum member turns its tooltip into "null
				// text".
				return "NotEquip";
			}  else if( cmd == "Chest")
			{
				return "Chest";
			}  else if( cmd == "Legs")
			{
				return "Legs";
			}  else if( cmd == "Shoulders")
			{
				return "Shoulders";
			}  else if( cmd == "Necklace")
			{
				return "Necklace";
			}  else if( cmd == "Hands")
			{
				return "Hands";
			}  else if( cmd == "Resource")
			{
				return "Resource";
			}  else if( cmd == "Donate")
			{
				// "Donate" displays as "Special".
				return "Special";
			}  else if( cmd == "Recipe")
			{
				return "Recipe";
			}  else if( cmd == "shopSuccess")
			{
				return "successfully purchased";
			}  else if( cmd == "notresourses")
			{
				return "You don't have enough resources to perform this action";
			}  else if( cmd == "notresoursesopenshop")
			{
				return "Open shop";
			}  else if( cmd == "notreciept")
			{
				// {0} is the name, shown in quotes, and {1} the target level; the text ends with a
				// colon so requirements can follow.
				return "Upgrade \"{0}\" \nto {1} level need:";
			}  else if( cmd == "btnWatchingAds")
			{
				// {0} is the count.
				return "Watch {0} count";
			}  else if( cmd == "errorcode")
			{
				return "ErrorCode";
			}  else if( cmd == "errorlabel")
			{
				return "Error";
			}  else if( cmd == "btnClose")
			{
				return "Close";
			}  else if( cmd == "regaFB")
			{
				return "Create New Account With Facebook";
			}  else if( cmd == "deckSpells")
			{
				return "spells";
			}  else if( cmd == "pvpchooseName")
			{
				return "Choose your opponent";
			}  else if( cmd == "btnFinish")
			{
				return "Finish now";
			}  else if( cmd == "btnUpgrade")
			{
				return "Upgrade";
			}  else if( cmd == "gradeFireStorage")
			{
				// The six storage and source upgrade titles end with a space for the target level
				// number appended after them.
				return "Fire storage\nupgrading to level ";
			}  else if( cmd == "gradeFrostStorage")
			{
				return "Frost storage\nupgrading to level ";
			}  else if( cmd == "gradeArcaneStorage")
			{
				return "Arcane storage\nupgrading to level ";
			}  else if( cmd == "gradeFireSource")
			{
				return "Fire source\nupgrading to level ";
			}  else if( cmd == "gradeFrostSource")
			{
				return "Frost source\nupgrading to level ";
			}  else if( cmd == "gradeArcaneSource")
			{
				return "Arcane source\nupgrading to level ";
			}  else if( cmd == "optionMusic")
			{
				return "Music";
			}  else if( cmd == "optionEffects")
			{
				return "Effects";
			}  else if( cmd == "mainConnecting")
			{
				return "CONNECTING";
			}  else if( cmd == "lostconnectReconnect")
			{
				return "lost connection, try reconnect";
			}  else if( cmd == "spellReadyWindow")
			{
				// {0} is the spell name, placed on its own middle line.
				return "Spell\n{0}\nready to upgrade";
			}  else if( cmd == "notificationCoolDownDeck")
			{
				// The three notification texts are plain sentences with no placeholders.
				return "Your spells are ready to vanish your foes. To Battle!";
			}  else if( cmd == "notificationDay")
			{
				return "Magic is strong within you, time to fulfill your potential!";
			}  else if( cmd == "notificationResSource")
			{
				return "Time to check your fire, frost and arcane generators,it seems they are ready!";
			} else {
				// Any key not matched above, including one differing only in letter case, ends up
				// here.
				return "null text";
			}

		}else if(staticManager.clinetLang == lang.ru)
		{
			if( cmd == "email")
			{
				return "почта";
			}else if( cmd == "password")
			{
				return "пароль";
			}else if( cmd == "login")
			{
				// As in English, "login" differs from "email": here it keeps the Latin label while
				// "email" is translated.
				return "e-mail";
			}else if( cmd == "battleResultsBtn")
			{
				return "Новости";
			}else if( cmd == "inboxItemsBtn")
			{
				return "Новые предметы";
			}else if( cmd == "regaBtn")
			{
				return "Регистрация";
			}else if( cmd == "backBtn")
			{
				return "Назад";
			} else if( cmd == "fireProvisionTitle")
			{
				// Same single {0} level argument as the English provision and supply titles.
				return "Хранилище огня (уровень {0})";
			} else if( cmd == "iceProvisionTitle")
			{
				return "Хранилище льда (уровень {0})";
			} else if( cmd == "arcaneProvisionTitle")
			{
				return "Хранилище арканы (уровень {0})";
			} else if( cmd == "fireSupplyTitle")
			{
				return "Источник огня (уровень {0})";
			} else if( cmd == "iceSupplyTitle")
			{
				return "Источник льда (уровень {0})";
			} else if( cmd == "arcaneSupplyTitle")
			{
				return "Источник арканы (уровень {0})";
			} else if( cmd == "perMin")
			{
				// Keeps the leading space so it still joins directly after a number.
				return " в мин";
			} else if( cmd == "currentSupply")
			{
				return "текущая добыча";
			} else if( cmd == "newSupply")
			{
				return "После улучшения";
			} else if( cmd == "currentProvision")
			{
				return "текущий запас";
			} else if( cmd == "maxProvision")
			{
				return "максимальный запас";
			} else if( cmd == "upgradeCost")
			{
				return "стоимость улучшения";
			} else if( cmd == "upgrading")
			{
				// Keeps the trailing newline of the English version.
				return "Улучшение\n";
			} else if( cmd == "unlockSlot")
			{
				// Keeps the trailing space for the appended value.
				return "Разблокировать 3 лота за ";
			} else if( cmd == "upgradeBarUILevel")
			{
				// Same order as English: {0} is the current level and {1} the next.
				return "Уровень {0}\nдо уровня {1}";
			} else if( cmd == "requires")
			{
				return "Требования:";
			} else if( cmd == "upgradeBtn")
			{
				return "Улучшить:";
			} else if( cmd == "upgradeBarUIMaxLevel")
			{
				return "У вас максимальный уровень заклинания";
			} else if( cmd == "reward")
			{
				return "НАГРАДА";
			} else if( cmd == "mageLevel")
			{
				return "уровень: ";
			} else if( cmd == "mageHP")
			{
				return "Жизней: ";
			} else if( cmd == "discountText")
			{
				// {0} is still the discount value.
				return "Вы можете использовать рубины\nВаша скидка {0}";
			} else if( cmd == "zone")
			{
				return "локация ";
			} else if( cmd == "mageReqLvl")
			{
				return "Требуемый уровень мага ";
			} else if( cmd == "battleBtn")
			{
				return "В БОЙ!";
			} else if( cmd == "leaderBoardBtn")
			{
				return "Таблица лидеров";
			} else if( cmd == "buyBtnWithCoin")
			{
				// Keeps the trailing space for the appended price.
				return "КУПИТЬ ";
			} else if( cmd == "buyBtn")
			{
				// Unlike English, "buyBtn" and "buyMoreBtn" share one label in this branch.
				return "КУПИТЬ";
			} else if( cmd == "buyMoreBtn")
			{
				return "КУПИТЬ";
			} else if( cmd == "speedUpBtn")
			{
				return "Ускорить";
			} else if( cmd == "placeAt")
			{
				// Keeps the spaces on both sides.
				return " место в ";
			} else if( cmd == "leagueNotFind")
			{
				return "лига не найдена";
			} else if( cmd == "battleMotivateText1")
			{
				return "Испытай свою силу и мудрость в битвах с другими игроками и выиграй призы";
			} else if( cmd == "battleMotivateText2")
			{
				return "Выше лига - лучше призы!";
			} else if( cmd == "battleWeekPrizeTxt")
			{
				return "Призы на этой неделе:";
			} else if( cmd == "rewardGold")
			{
				return "Золото";
			} else if( cmd == "rewardSilver")
			{
				return "Серебро";
			} else if( cmd == "rewardBronze")
			{
				return "Бронза";
			} else if( cmd == "mapTitle")
			{
				return "Следуй своему пути...";
			} else if( cmd == "alsoGet")
			{
				return "Возможность получить:";
			} else if( cmd == "LeaderboardTitle")
			{
				return "ТАБЛИЦА ЛИДЕРОВ";
			} else if( cmd == "leaderHonorNeed")
			{
				// {0} stays the league name and {1} the honor, matching the arguments
				// LeaderBoard.Init passes.
				return "Для достижения {0} вам нужно {1} очков чести";
			} else if( cmd == "leaderPrizes")
			{
				// {0} stays the next league's name.
				return "На неделе {0}, призы:";
			} else if( cmd == "leaderTime")
			{
				// Keeps the trailing newline that puts the countdown on its own line.
				return "Времени осталось:\n";
			} else if( cmd == "battle_Youturn")
			{
				return "Ваш ход!";
			} else if( cmd == "battle_wait")
			{
				return "ждем";
			} else if( cmd == "bookMarkDeck")
			{
				return "Колоды";
			} else if( cmd == "bookMarkSpellGrade")
			{
				return "Улучшить\nмагию";
			} else if( cmd == "bookBarUI")
			{
				return "Нажми на карту\nначнешь улучшение";
			} else if( cmd == "newLvl")
			{
				return "Новый уровень ";
			} else if( cmd == "needLvl")
			{
				// {0} comes before the word for level here, and the argument is unchanged.
				return "Нужен {0} уровень";
			} else if( cmd == "learnNewSpell")
			{
				return "Изучи новое заклинание";
			} else if( cmd == "learnBtn")
			{
				return "Изучить";
			} else if( cmd == "tapToContinie")
			{
				return "Коснитесь чтобы продолжить";
			} else if( cmd == "openBook")
			{
				return "Перейти в книгу";
			} else if( cmd == "dontHaveDecks")
			{
				return "У вас нет готовых к бою колод";
			} else if( cmd == "enter")
			{
				return "Вход";
			} else if( cmd == "version")
			{
				// Same version lookup as in English, so both languages show the identical version
				// string.
				return staticManager.clientVersion;
			}  else if( cmd == "rubies")
			{
				return "Рубины";	
			}  else if( cmd == "reciepts")
			{
				return "Рецепты";	
			}  else if( cmd == "resources")
			{
				return "Ресурсы";	
			}  else if( cmd == "youReward")
			{
				return "ваша награда";
			}  else if( cmd == "victory")
			{
				return "Победа";
			}  else if( cmd == "accept")
			{
				return "Завершить";
			}  else if( cmd == "defeat")
			{
				return "Поражение";
			}  else if( cmd == "playAsGuest")
			{
				return "Быстрый вход";
			}  else if( cmd == "exit")
			{
				return "Закрыть игру";
			}  else if( cmd == "option")
			{
				return "Настройки";
			}  else if( cmd == "fire")
			{
				return "Огонь";
			}  else if( cmd == "frost")
			{
				return "Лед";
			}  else if( cmd == "arcane")
			{
				return "Аркана";
			}  else if( cmd == "NotEquip")
			{
				// Enum-name keys again; ItemComponent's InvType lookups depend on them matching
				// exactly.
				return "Не носимый";
			}  else if( cmd == "Chest")
			{
				return "Доспех";
			}  else if( cmd == "Legs")
			{
				return "Штаны";
			}  else if( cmd == "Shoulders")
			{
				return "Наплечники";
			}  else if( cmd == "Necklace")
			{
				return "Ожерелье";
			}  else if( cmd == "Hands")
			{
				return "Перчатки";
			}  else if( cmd == "Resource")
			{
				return "Ресурс";
			}  else if( cmd == "Donate")
			{
				return "Особое";
			}  else if( cmd == "Recipe")
			{
				return "Рецепт";
			}  else if( cmd == "shopSuccess")
			{
				return "Успешно куплено";
			}  else if( cmd == "notresourses")
			{
				return "Вам недостаточно ресурсов, что бы совершить действие";
			}  else if( cmd == "notresoursesopenshop")
			{
				return "Открыть магазин";
			}  else if( cmd == "notreciept")
			{
				// {0} is the name and {1} the level, as in English.
				return "Для улучшения \"{0}\" \nдо {1} уровня нужно:";
			}  else if( cmd == "btnWatchingAds")
			{
				// The wording differs from English, but {0} is still the count.
				return "На сегодня {0} раз";
			}  else if( cmd == "errorcode")
			{
				return "Код ошибки";
			}  else if( cmd == "errorlabel")
			{
				return "Ошибка";
			}  else if( cmd == "btnClose")
			{
				return "Закрыть";
			}  else if( cmd == "regaFB")
			{
				return "Создать новую учетную запись при помощи Facebook";
			}  else if( cmd == "deckSpells")
			{
				// A shortened form of the word, taking less space than the English label.
				return "закл.";
			}  else if( cmd == "pvpchooseName")
			{
				return "Выбери противника";
			}  else if( cmd == "btnFinish")
			{
				return "ЗАВЕРШИТЬ";
			}  else if( cmd == "btnUpgrade")
			{
				return "Улучшить";
			}  else if( cmd == "gradeFireStorage")
			{
				// The six upgrade titles keep a trailing space for the level number appended after
				// them.
				return "Огненное хранилище\nулучшается до ур. ";
			}  else if( cmd == "gradeFrostStorage")
			{
				return "Ледяное хранилище\nулучшается до ур. ";
			}  else if( cmd == "gradeArcaneStorage")
			{
				return "Арканное хранилище\nулучшается до ур. ";
			}  else if( cmd == "gradeFireSource")
			{
				return "Огненный источник\nулучшается до ур. ";
			}  else if( cmd == "gradeFrostSource")
			{
				return "Ледяной источник\nулучшается до ур. ";
			}  else if( cmd == "gradeArcaneSource")
			{
				return "Арканный источник\nулучшается до ур. ";
			}  else if( cmd == "optionMusic")
			{
				return "Музыка";
			}  else if( cmd == "optionEffects")
			{
				return "Звуки";
			}  else if( cmd == "mainConnecting")
			{
				return "Соединение";
			}  else if( cmd == "lostconnectReconnect")
			{
				return "Восстанавливается соединение с сервером.";
			}  else if( cmd == "spellReadyWindow")
			{
				// {0} is the spell name on its own line, as in English.
				return "Заклинание\n{0}\nможно улучшить";
			}  else if( cmd == "notificationCoolDownDeck")
			{
				return "Ваши заклинания готовы сокрушить врагов! В бой!";
			}  else if( cmd == "notificationDay")
			{
				return "Магия наполняет ваши вены. Пора выплеснуть её в немирное русло!";
			}  else if( cmd == "notificationResSource")
			{
				return "Ваши источники полны льда, огня и арканы, пора их собрать!";
			} else {
				// Unmatched keys in this branch give the same "null text" as in English.
				return "null text";
			}

		}
		// Reached only when the language is neither en nor ru.
		return "null lang";
	}
}

using System;
using Notifications;

/// <summary>
/// Device notifications in the client language; each id replaces the one scheduled before.
/// </summary>
public static class LocalNotification
{
	const int dayId = 1, sourceId = 2, deckId = 3;
	const string title = "Reminder";

	/// <summary>
	/// Reminds the player to come back in a day.
	/// </summary>
	public static void SendDay()
	{
		Schedule(dayId, "notificationDay", 86400);
	}

	/// <summary>
	/// When all three sources are full (rate × seconds since the last click reaches maxValue, as
	/// ResourceSourceHelper fills them), and when the earliest deck cooldown ends.
	/// </summary>
	public static void Test()
	{
		int now = staticManager.GetUnixTime();
		GuiState g = staticManager.gui;
		if (g.isLoadedData)
		{
			int full = Math.Max(FullAt(g.fire_source_price_cur, g.fire_source_click),
				Math.Max(FullAt(g.frost_source_price_cur, g.frost_source_click), FullAt(g.arcane_source_price_cur, g.arcane_source_click)));
			Schedule(sourceId, "notificationResSource", full - now);
		}

		int ready = int.MaxValue;
		foreach (SpellDeck deck in staticManager.player_attackDecks)
		{
			if (deck != null && deck.cooldown > now)
				ready = Math.Min(ready, deck.cooldown);
		}
		Schedule(deckId, "notificationCoolDownDeck", ready == int.MaxValue ? 0 : ready - now);
	}

	static int FullAt(ResourcePrices p, int click)
	{
		if (p == null || p.value <= 0)
			return 0;
		return click + (int)Math.Ceiling(p.maxValue / p.value);
	}

	// Nothing left to wait for cancels the earlier one.
	static void Schedule(int id, string key, int delay)
	{
		if (delay > 0)
			DeviceNotifications.Schedule(id, title, Localizations.Text(key), delay);
		else
			DeviceNotifications.Cancel(id);
	}
}

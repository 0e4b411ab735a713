/*
 * Entries and the page number are static and shared by every NewsSystem button, so initNewsPage
 * must run before any button is released. Its text is a snapshot until it runs again. showPage
 * finds the buttons under the NewsDialog registered in GameController.ManagePanelMaps and gives
 * each GoTarget slot an entry index, which the slot reads back on release for goToTarget.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// initNewsPage fills the news dialog from the game as it is now: the store, each hired staff
/// member, each dish being made, each active quest and the store page, one entry a line. The
/// dialog's buttons are NewsSystem components: GoTarget slots show the current page's entries
/// (one each, in hierarchy order) and go to the entry's feature; PrevPage and NextPage turn pages.
/// </summary>
public class NewsSystem : GUI3D_Button {

	public NewsBtnType newsBtnType;
	public TextMesh tm_text;

	/// <summary>
	/// The index into _Entries that the last showPage gave this slot; only a GoTarget slot reads
	/// it.
	/// </summary>
	int _entryIndex;

	class NewsEntry {
		public NewsType newsType;
		public string text;
		public string target;
	}

	static List<NewsEntry> _Entries = new List<NewsEntry>();
	static int _CurrentPage;

	public static void initNewsPage() {
		// Clearing first keeps a reopened dialog from adding the same entries again.
		_Entries.Clear();
		addEntry(NewsType.StoreNews, Language.Get("LEVEL") + " " + GameData.CurrentPlayerData.playerLevel + "  " + GameData.CurrentPlayerData.basicCoins + " " + Language.Get("COINS"), null);

		foreach (StaffSaveData ssd in StaffManager.StaffSaveDatas.Values) {
			// Sleeping wins over isOnDuty, so a sleeping staff member reads as sleeping whatever
			// the duty flag says.
			string state = ssd.staffDutyState == StaffDutyState.Sleeping ? "STORE_SLEEPING" : ssd.isOnDuty ? "STORE_ON_DUTY" : "STORE_OFF_DUTY";
			addEntry(NewsType.StaffNews, Language.Get(StaffManager.StaffDatasMap[ssd.staffID].staffName, "Staff") + ": " + Language.Get(state), ssd.staffID);
		}

		for (int i = 0; i < Store.CurrentStore.productCreators.Count; i++) {
			ProductLifeCycle plc = Store.CurrentStore.productCreators[i].productLifeCycle;
			if (plc != null) {
				// Rounding up makes 0.2 seconds left show as 1s; only at zero or less does the
				// entry switch to the dish-ready text.
				int sec = Mathf.CeilToInt(TimeManager.GetRemainingTime(plc.completePreparationDateTime));
				string name = Language.Get(plc.getItemData().name, "Product");
				addEntry(NewsType.ProductNews, sec > 0 ? name + " " + sec + "s" : Language.Get("NOTIFY_DISH_READY", "Notification") + ": " + name, null);
			}
		}

		foreach (Quest q in QuestSystem.GetActiveQuests().Values) {
			// getProgress is a fraction, so 0.374 shows as 37%.
			addEntry(NewsType.QuestNews, q.questInfo.localizedDesc + " " + Mathf.RoundToInt(q.getProgress() * 100) + "%", null);
		}

		addEntry(NewsType.URLNews, Language.Get("STORE_RATE") + Language.Get(CurrentPlatformSetting.appTitleID), CurrentPlatformSetting.itunesURL + CurrentPlatformSetting.ituneID);

		_CurrentPage = 0;
		showPage();
	}

	static void addEntry(NewsType nt, string text, string target) {
		NewsEntry ne = new NewsEntry();
		ne.newsType = nt;
		ne.text = text;
		ne.target = target;
		_Entries.Add(ne);
	}

	static void showPage() {
		// Passing true includes inactive children, because earlier calls deactivate empty slots
		// and page buttons.
		NewsSystem[] btns = GameController.ManagePanelMaps[GameDialogPanelType.NewsDialog].GetComponentsInChildren<NewsSystem>(true);
		List<NewsSystem> slots = new List<NewsSystem>();
		foreach (NewsSystem ns in btns) {
			if (ns.newsBtnType == NewsBtnType.GoTarget) {
				slots.Add(ns);
			}
		}
		// With 7 entries and 3 slots this gives ceil(2.33) = 3 pages. The inner Max avoids
		// dividing by zero when there are no slots, and the outer Max keeps one page when there
		// are no entries.
		int numPages = Mathf.Max(1, Mathf.CeilToInt(_Entries.Count / (float)Mathf.Max(1, slots.Count)));
		// Keeps a page turned past either end, or a list that has shrunk, in range.
		_CurrentPage = Mathf.Clamp(_CurrentPage, 0, numPages - 1);

		for (int i = 0; i < slots.Count; i++) {
			// On page 2 with 3 slots, the slots get 6, 7 and 8; with 7 entries the last two are
			// hidden.
			slots[i]._entryIndex = i + _CurrentPage * slots.Count;
			slots[i].gameObject.SetActive(slots[i]._entryIndex < _Entries.Count);
			if (slots[i]._entryIndex < _Entries.Count) {
				slots[i].tm_text.text = _Entries[slots[i]._entryIndex].text;
			}
		}
		// Prev shows only after the first page, and Next only before the last.
		foreach (NewsSystem ns in btns) {
			if (ns.newsBtnType == NewsBtnType.PrevPage) {
				ns.gameObject.SetActive(_CurrentPage > 0);
			}
			else if (ns.newsBtnType == NewsBtnType.NextPage) {
				ns.gameObject.SetActive(_CurrentPage < numPages - 1);
			}
		}
	}

	public override void TouchEndAction() {
		AudioController.PlayOneShot(AudioType.Button);

		switch (newsBtnType) {
		case NewsBtnType.PrevPage:
			--_CurrentPage;
			showPage();
			break;
		case NewsBtnType.NextPage:
			++_CurrentPage;
			showPage();
			break;
		case NewsBtnType.GoTarget:
			GameController.CloseManagePanel(GameDialogPanelType.NewsDialog);
			// Uses the index from the last showPage, so the entry list must not have changed
			// since.
			goToTarget(_Entries[_entryIndex]);
			break;
		}
	}

	/// <summary>
	/// target holds the staff ID for staff entries and the URL for the rating entry; the other
	/// types ignore it.
	/// </summary>
	static void goToTarget(NewsEntry ne) {
		switch (ne.newsType) {
		case NewsType.StoreNews:
			GameController.GetInstance().gameView.onGameViewBtnClicked(GameViewBtnType.DesignMenu);
			break;
		case NewsType.StaffNews:
			StaffBookController.initStaffBook(ne.target);
			break;
		case NewsType.ProductNews:
			InventorySystem.PresetCategoryIndex = (int)InventoryPage.ProductCreator;
			InventorySystem.PresetItemIndex = string.Empty;
			InventorySystem.OpenMarketInventoryWithSelectedCategory();
			break;
		case NewsType.QuestNews:
			QuestDialogViewController.OpenQuest();
			break;
		case NewsType.URLNews:
			Application.OpenURL(ne.target);
			break;
		}
	}
}

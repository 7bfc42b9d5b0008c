/*
 * Shows the ranking screen with two tabs, the global "Score" leaderboard and a Facebook-friends
 * leaderboard, each drawn as three fixed top slots plus a scrollable grid of lower rows and a
 * separate row for the player's own rank. Each tab's fetch chains callbacks: the leaderboard
 * request, then an around-me request whose callback releases the UI lock and hides the loading
 * indicator. The friends tab first logs in to Facebook, links that account to PlayFab if needed,
 * maps PlayFab friend ids to Facebook ids and loads every friend's profile image before requesting
 * the friend leaderboard. Fetched lists are cached so switching tabs again redraws without a new
 * request.
 */
using DG.Tweening;
using SelveTia;
using PlayFab.ClientModels;
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;

public class NsRankSceneUI : NsSceneUI
{
	GameObject _myRankInfo;
	GameObject _topRankInfo;
	/// <summary>
	/// Fixed UI slots for leaderboard positions 0, 1 and 2; lower positions get prefab rows in the
	/// grid instead.
	/// </summary>
	GameObject[] _topRankerInfo = new GameObject[3];

	/// <summary>
	/// Set only when a fetch chain ends, so Escape is ignored while a request is in flight.
	/// </summary>
	bool _isReceivedRankingInfo;
	UIScrollView _scrollView;
	UIGrid _grid;
	UIButton _allRankTabButton;
	UIButton _facebookRankTabButton;
	UIButton _facebookPostingButton;

	RankSceneTab _currentRankTab;

	// 페이스북 캐시 -------------
	Dictionary<string, Texture2D> _fbFriendsImages;
	/// <summary>
	/// Maps a friend's PlayFab id to their Facebook id; UpdateLeaderboardUI uses it to find the
	/// friend's image in _fbFriendsImages.
	/// </summary>
	Dictionary<string, string> _playfabFriendList;
	/// <summary>
	/// Counts friend profile images still loading; the friend leaderboard is requested once it
	/// reaches zero.
	/// </summary>
	int _numFbFriends;
	Texture2D _fbMyProfileImage;
	// -------------------------

	// 마지막으로 받은 랭킹리스트 & 내 리스트 캐시 -----------
	List<PlayerLeaderboardEntry> _allLeaderboard;
	/// <summary>
	/// Both list caches stay null until a fetch succeeds; null is what makes a tab click fetch
	/// instead of redraw.
	/// </summary>
	List<PlayerLeaderboardEntry> _friendLeaderboard;
	/// <summary>
	/// Own-rank entries from the around-me requests, replayed by the tab handlers; null if that
	/// request returned nothing.
	/// </summary>
	PlayerLeaderboardEntry _myRankInAllLeaderboard;
	PlayerLeaderboardEntry _myRankInFriendLeaderboard;
	// -------------------------

	string _candidatedFacebookId;	// 연동하고자 하는 FB계정의 ID

	protected override void Awake()
	{
		base.Awake();

		targetScene = SceneType.RankScene;

		_topRankInfo = FFUtil.GetTransformByName(_uiRoot.transform, "TopRank").gameObject;
		for(int i=0; i<_topRankerInfo.Length; i++)
			_topRankerInfo[i] = FFUtil.GetTransformByName(_uiRoot.transform, "RankInfo" + i.ToString()).gameObject;

		_myRankInfo = FFUtil.GetTransformByName(_uiRoot.transform, "MyRank").gameObject;
		_scrollView = _uiRoot.GetComponentInChildren<UIScrollView>();
		_grid = _scrollView.transform.FindUI<UIGrid>("Grid");
		_allRankTabButton = _uiRoot.transform.FindUI<UIButton>("AllRankButton");
		_facebookRankTabButton = _uiRoot.transform.FindUI<UIButton>("FacebookRankButton");
		_facebookPostingButton = _uiRoot.transform.FindUI<UIButton>("FacebookPostingButton");

		// Both panels stay hidden until the first leaderboard or own-rank result arrives.
		_topRankInfo.SetActive(false);
		_myRankInfo.SetActive(false);

		UITexture back = _uiRoot.transform.FindUI<UITexture>("back");
		back.width = _uiScreenWidth;
		back.height = _uiScreenHeight;

		_allRankTabButton.CacheDefaultColor();
		_facebookRankTabButton.CacheDefaultColor();
		// The All tab starts selected, so the Facebook tab's normal color is swapped for its
		// disabled color to look unselected.
		_facebookRankTabButton.defaultColor = _facebookRankTabButton.disabledColor;

		_currentRankTab = RankSceneTab.AllRank;
		_fbFriendsImages = new Dictionary<string, Texture2D>();
		_playfabFriendList = new Dictionary<string, string>();
		_allLeaderboard = null;
		_friendLeaderboard = null;

		_facebookPostingButton.gameObject.SetActive(false);

		// These handlers stay subscribed for the scene's lifetime, so later logins (including the
		// re-login after a failed link) also reach OnFacebookAuth; OnDestroy removes them.
		SPFacebook.OnAuthCompleteAction += OnFacebookAuth;
		SPFacebook.OnFriendsDataRequestCompleteAction += OnFriendsDataLoaded;
	}

	protected override void Start()
	{
		base.Start();
		// Runs after base.Start, which clears the UI lock, so the lock is set again and held until
		// the first leaderboard chain finishes.
		ProcessBeforeRequestLeaderboard();

		RequestAllRankLeaderboard();
	}

	protected override void Update()
	{
		if (_isReceivedRankingInfo && Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickedExit();
		}
	}

	/// <summary>
	/// Pairs with ProcessAfterRequestLeaderboard: every path that starts a fetch must end in that
	/// call, or the UI stays locked with the loading indicator showing.
	/// </summary>
	void ProcessBeforeRequestLeaderboard()
	{
		SetUILock();
		_isReceivedRankingInfo = false;
		ClearLeaderboardUI();
		NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
	}

	void ProcessAfterRequestLeaderboard()
	{
		ClearUILock();
		_isReceivedRankingInfo = true;
		NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
	}

	void RequestAllRankLeaderboard()
	{
		NsPlayfabManager.instance.RequestLeaderboard(OnReceivedLeaderboard, "Score", 0, 50);
	}

	void RequestFacebookLeaderboard()
	{
		NsPlayfabManager.instance.RequestFriendLeaderboard(OnReceivedFriendLeaderboard, "Score", 0, 50);
	}

	void ClearLeaderboardUI()
	{
		for (int i = 0; i < _topRankerInfo.Length; ++i)
		{
			// The slot objects are looked up again by name on every clear, replacing what Awake
			// stored.
			_topRankerInfo[i] = FFUtil.GetTransformByName(_uiRoot.transform, "RankInfo" + i.ToString()).gameObject;

			UILabel rankLabel = _topRankerInfo[i].transform.FindUI<UILabel>("RankLabel");
			// Top slots always show ranks 1 to 3; UpdateLeaderboardUI only fills their names and
			// scores.
			rankLabel.text = (i + 1).ToString();

			UILabel nameLabel = _topRankerInfo[i].transform.FindUI<UILabel>("NameLabel");
			nameLabel.text = string.Empty;

			UILabel scoreLabel = _topRankerInfo[i].transform.FindUI<UILabel>("ScoreLabel");
			scoreLabel.text = string.Empty;
		}

		UILabel rankLabel2 = _myRankInfo.transform.FindUI<UILabel>("RankLabel");
		rankLabel2.text = string.Empty;

		UILabel nameLabel2 = _myRankInfo.transform.FindUI<UILabel>("NameLabel");
		nameLabel2.text = string.Empty;

		UILabel scoreLabel2 = _myRankInfo.transform.FindUI<UILabel>("ScoreLabel");
		scoreLabel2.text = string.Empty;

		// Always removes child 0, so this only terminates because NGUITools.Destroy detaches the
		// child from the grid at once and childCount drops.
		while (_grid.transform.childCount > 0)
			NGUITools.Destroy(_grid.transform.GetChild(0).gameObject);
	}

	void OnDestroy()
	{
		SPFacebook.OnAuthCompleteAction -= OnFacebookAuth;
		SPFacebook.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
	}

	void OnReceivedLeaderboard(GetLeaderboardResult result)
	{
		// A null list ends the chain here, unlocking the UI with nothing drawn.
		if (result.Leaderboard == null)
		{
			ProcessAfterRequestLeaderboard();
			return;
		}

		_allLeaderboard = result.Leaderboard;
		UpdateLeaderboardUI(result.Leaderboard, false);

		// The lock is not released yet; OnLeaderboardMine does that after fetching the player's
		// own entry.
		NsPlayfabManager.instance.RequestLeaderboardAroundMe(OnLeaderboardMine, "Score", 1);
	}

	/// <summary> 페이스북 친구들의 랭킹 정보가 담긴 리스트를 받은 경우 호출됨</summary>
	void OnReceivedFriendLeaderboard(GetLeaderboardResult result)
	{
		if (result.Leaderboard == null)
		{
			ProcessAfterRequestLeaderboard();
			return;
		}

		_friendLeaderboard = result.Leaderboard;
		UpdateLeaderboardUI(result.Leaderboard, true);

		NsPlayfabManager.instance.RequestFriendLeaderboardAroundMe(OnFriendLeaderboardMine, "Score", 1);
	}

	void UpdateLeaderboardUI(List<PlayerLeaderboardEntry> leaderboard, bool isShowProfileImage)
	{
		_topRankInfo.SetActive(true);

		// Draws on top of whatever is already shown, so callers clear the UI first, either
		// directly or through ProcessBeforeRequestLeaderboard.
		for (int i = 0; i < leaderboard.Count; ++i)
		{
			PlayerLeaderboardEntry entry = leaderboard[i];

			if (entry.Position < 0)
			{
				NsLog.Warning("OnReceivedLeaderboard - rank index error : {0}", entry.Position);
				continue;
			}

			GameObject rankInfo;
			// Position is zero-based: 0 to 2 reuse the fixed slots, and anything higher creates a
			// new row, e.g. Position 3 is shown as rank "4".
			if (entry.Position >= 0 && entry.Position < 3)
			{
				rankInfo = _topRankerInfo[entry.Position];
			}
			else
			{
				rankInfo = NsResourceManager.LoadNotCaching<GameObject>("Prefab/UI/RankInfoScrollItemPrefab", NsBundleInfo.PrefabUI);
				rankInfo = NGUITools.AddChild(_grid.gameObject, rankInfo);

				UIDragScrollView drag = rankInfo.GetComponent<UIDragScrollView>();
				// Lets dragging on the row scroll the shared scroll view.
				drag.scrollView = _scrollView;

				UILabel rankLabel = rankInfo.transform.FindUI<UILabel>("RankLabel");
				rankLabel.text = (entry.Position + 1).ToString();
			}

			UILabel nameLabel = rankInfo.transform.FindUI<UILabel>("NameLabel");
			nameLabel.text = entry.DisplayName;

			UILabel scoreLabel = rankInfo.transform.FindUI<UILabel>("ScoreLabel");
			scoreLabel.text = entry.StatValue.ToString();

			UITexture profileTexture = rankInfo.transform.FindUI<UITexture>("FacebookImgTexture");
			// Hidden by default and shown only when an image is found, so the All tab never shows
			// one.
			profileTexture.gameObject.SetActive(false);

			if (isShowProfileImage)
			{
				if (entry.PlayFabId == NsPlayfabManager.instance.playFabId)
				{
					// 내 항목인 경우
					profileTexture.gameObject.SetActive(true);
					profileTexture.mainTexture = _fbMyProfileImage;
				}
				else
				{
					// 친구인 경우
					string fbId;
					Texture2D fbProfileImg;
					// A friend gets an image only if both lookups succeed: PlayFab id to Facebook
					// id, then Facebook id to a loaded texture.
					if (_playfabFriendList.TryGetValue(entry.PlayFabId, out fbId) && _fbFriendsImages.TryGetValue(fbId, out fbProfileImg))
					{
						profileTexture.gameObject.SetActive(true);
						profileTexture.mainTexture = fbProfileImg;
					}
				}
			}
		}

		// Run after all rows are added so the grid lays out the new rows and the view returns to
		// the top.
		_scrollView.ResetPosition();
		_grid.repositionNow = true;
	}

	void OnLeaderboardMine(GetLeaderboardAroundPlayerResult result)
	{
		// Unlocks before the empty check, so an empty result still ends the chain.
		ProcessAfterRequestLeaderboard();

		if (result.Leaderboard == null || result.Leaderboard.Count == 0)
			return;

		PlayerLeaderboardEntry entry = result.Leaderboard[0];

		_myRankInAllLeaderboard = entry;

		// Position is converted to a one-based rank here; UpdateMyRankUI shows the value as given.
		UpdateMyRankUI(entry.Position + 1, entry.StatValue, entry.DisplayName, false);
	}

	void OnFriendLeaderboardMine(GetFriendLeaderboardAroundPlayerResult result)
	{
		ProcessAfterRequestLeaderboard();

		if (result.Leaderboard == null || result.Leaderboard.Count == 0)
			return;

		PlayerLeaderboardEntry entry = result.Leaderboard[0];
		
		_myRankInFriendLeaderboard = entry;

		UpdateMyRankUI(entry.Position + 1, entry.StatValue, entry.DisplayName, true);
	}

	void UpdateMyRankUI(int position, int score, string name, bool isShowProfileImage)
	{
		_myRankInfo.SetActive(true);

		UILabel rankLabel = _myRankInfo.transform.FindUI<UILabel>("RankLabel");
		rankLabel.gameObject.SetActive(true);
		rankLabel.text = position.ToString();

		UILabel nameLabel = _myRankInfo.transform.FindUI<UILabel>("NameLabel");
		nameLabel.text = name;

		UILabel scoreLabel = _myRankInfo.transform.FindUI<UILabel>("ScoreLabel");
		scoreLabel.text = score.ToString();

		UITexture profileTexture = _myRankInfo.transform.FindUI<UITexture>("FacebookImgTexture");
		profileTexture.gameObject.SetActive(isShowProfileImage);
		if (isShowProfileImage)
			profileTexture.mainTexture = _fbMyProfileImage;
	}

	public void OnClickedExit()
	{
		// The lock is set and never cleared here, so repeated clicks cannot reserve the scene load
		// twice.
		if (UILock) return;
		SetUILock();

		NsLoadingManager.instance.ReserveSceneLoad(SceneType.IntroScene);
	}

	void UpdateFacebookPostingButton(bool isEnable)
	{
		_facebookPostingButton.gameObject.SetActive(isEnable);
		if (isEnable)
		{
			int currGameStatus = NsMyInfo.instance.GetGameStatus(GameStatusType.IsRewardedFbPosting);
			// A stored status of 1 means the posting reward was already given, so the bonus marker
			// is hidden.
			if (currGameStatus == 1)
			{
				GameObject bonus = FFUtil.GetTransformByName(_facebookPostingButton.transform, "Bonus").gameObject;
				bonus.SetActive(false);
			}
		}
	}

	public void OnClickedAllRankTabButton()
	{
		if (UILock) return;
		// Clicking the active tab does nothing, which also avoids a duplicate fetch.
		if (_currentRankTab == RankSceneTab.AllRank) return;

		_currentRankTab = RankSceneTab.AllRank;
		// The selected tab gets its cached default color back; the other uses its disabled color
		// as its default.
		_allRankTabButton.ResetDefaultColor();
		_facebookRankTabButton.defaultColor = _facebookRankTabButton.disabledColor;
		// The posting button is shown only on the Facebook tab.
		UpdateFacebookPostingButton(false);

		// Fetches only if no list is cached yet; otherwise it redraws from the cache with no lock
		// or loading indicator.
		if (_allLeaderboard == null)
		{
			ProcessBeforeRequestLeaderboard();
			RequestAllRankLeaderboard();
		}
		else
		{
			ClearLeaderboardUI();
			UpdateLeaderboardUI(_allLeaderboard, false);
			if (_myRankInAllLeaderboard != null)
				UpdateMyRankUI(_myRankInAllLeaderboard.Position + 1, _myRankInAllLeaderboard.StatValue, _myRankInAllLeaderboard.DisplayName, false);
		}
	}

	public void OnClickedFacebookRankTabButton()
	{
		if (UILock) return;
		if (_currentRankTab == RankSceneTab.FacebookRank) return;

		_currentRankTab = RankSceneTab.FacebookRank;
		_allRankTabButton.defaultColor = _allRankTabButton.disabledColor;
		_facebookRankTabButton.ResetDefaultColor();

		if (_friendLeaderboard == null)
		{
			ProcessBeforeRequestLeaderboard();
			// If not logged in, Login's result comes back through OnFacebookAuth; otherwise the
			// flow continues at once with the stored ids.
			if (!SPFacebook.Instance.IsLoggedIn)
			{
				SPFacebook.Instance.Login();
			}
			else
			{
				OnSuccessLoggedInFacebook(SPFacebook.Instance.AccessToken, NsPlayfabManager.instance.facebookId);
			}
		}
		else
		{
			UpdateFacebookPostingButton(true);
			ClearLeaderboardUI();
			UpdateLeaderboardUI(_friendLeaderboard, true);
			if (_myRankInFriendLeaderboard != null)
				UpdateMyRankUI(_myRankInFriendLeaderboard.Position + 1, _myRankInFriendLeaderboard.StatValue, _myRankInFriendLeaderboard.DisplayName, true);
		}
	}

	void OnFacebookAuth(FB_LoginResult result)
	{
		// A cancelled or failed login must still end the chain, or the lock set before Login would
		// stay.
		if (result.IsCanceled || result.IsFailed)
		{
			ProcessAfterRequestLeaderboard();
			return;
		}

		_facebookPostingButton.gameObject.SetActive(true);

		OnSuccessLoggedInFacebook(result.AccessToken, result.UserId);
	}

	void OnSuccessLoggedInFacebook(string token, string fbId)
	{
		// Loads the player's own profile image alongside the linking request; that handler removes
		// itself after one result.
		SPFacebook.OnUserDataRequestCompleteAction += OnLoadedMyFacebookInfo;
		SPFacebook.Instance.LoadUserData();
		UpdateFacebookPostingButton(true);

		_candidatedFacebookId = fbId;
		// Linking is skipped only when the logged-in id equals a non-empty stored id; otherwise
		// PlayFab is asked to link the token.
		if (string.Compare(NsPlayfabManager.instance.facebookId, fbId) == 0 && !string.IsNullOrEmpty(NsPlayfabManager.instance.facebookId))
		{
			OnFacebookLoginComplete();
		}
		else
		{
			NsPlayfabManager.instance.RequestLinkFacebookAccount(token, true, OnFacebookLoginComplete, OnFailedFacebookLink);
		}
	}

	void OnLoadedMyFacebookInfo(FB_Result result)
	{
		SPFacebook.OnUserDataRequestCompleteAction -= OnLoadedMyFacebookInfo;

		// On failure _fbMyProfileImage stays as it was, and the player's rows get no image.
		if (result.IsFailed) return;

		FB_UserInfo info = SPFacebook.Instance.userInfo;
		info.OnProfileImageLoaded += OnLoadedMyFacebookProfileImage;
		info.LoadProfileImage(FB_ProfileImageSize.square);
	}

	void OnLoadedMyFacebookProfileImage(FB_UserInfo info)
	{
		info.OnProfileImageLoaded -= OnLoadedMyFacebookProfileImage;
		_fbMyProfileImage = info.GetProfileImage(FB_ProfileImageSize.square);
	}

	void OnFacebookLoginComplete()
	{
		// The candidate id is saved to the manager only after linking succeeds or was already
		// done.
		NsPlayfabManager.instance.facebookId = _candidatedFacebookId;
		NsPlayfabManager.instance.RequestFriendList(OnReceivePlayfabFriendList);
	}

	/// <summary> 해당 페이스북 계정이 플레이팹 계정에 이미 연동되어있어서, 연동에 실패한 경우 호출됨</summary>
	void OnFailedFacebookLink()
	{
		// The lock stays set; after the dialog the player is logged out and OnLogoutFacebook logs
		// in again, so a new result reaches OnFacebookAuth.
		NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("FbAlreadyLinked"), DislogBoxType.OneButton, () =>
		{
			SPFacebook.OnLogOut += this.OnLogoutFacebook;
			SPFacebook.Instance.Logout();
		}, null, true);
	}

	void OnLogoutFacebook()
	{
		SPFacebook.OnLogOut -= this.OnLogoutFacebook;
		SPFacebook.Instance.Login();
	}

	void OnReceivePlayfabFriendList(GetFriendsListResult result)
	{
		// Each friend adds a PlayFab id to Facebook id pair; the loaded Facebook friends come back
		// through OnFriendsDataLoaded.
		for (int i = 0; i < result.Friends.Count; ++i)
		{
			FriendInfo entry = result.Friends[i];
			_playfabFriendList.Add(entry.FriendPlayFabId, entry.FacebookInfo.FacebookId);
		}

		_numFbFriends = 0;
		SPFacebook.Instance.LoadFrientdsInfo(50);
	}

	void OnFriendsDataLoaded(FB_Result res)
	{
		if (res.Error == null)
		{
			// The counter starts at the friend count, e.g. 3, and each image callback lowers it;
			// the third brings it to 0 and triggers the request.
			_numFbFriends = SPFacebook.Instance.friends.Count;
			if (_numFbFriends == 0)
			{
				// With no friends or an error, no image callback would ever fire, so the
				// leaderboard is requested straight away without images.
				RequestFacebookLeaderboard();
				return;
			}
			foreach (KeyValuePair<string, FB_UserInfo> pair in SPFacebook.Instance.friends)
			{
				FB_UserInfo info = pair.Value;
				// Each friend gets one handler, which unsubscribes after its image arrives.
				info.OnProfileImageLoaded += OnLoadedFacebookProfileImage;
				info.LoadProfileImage(FB_ProfileImageSize.square);
			}
		}
		else
		{
			RequestFacebookLeaderboard();
		}
	}

	void OnLoadedFacebookProfileImage(FB_UserInfo info)
	{
		--_numFbFriends;

		info.OnProfileImageLoaded -= OnLoadedFacebookProfileImage;
		_fbFriendsImages.Add(info.Id, info.GetProfileImage(FB_ProfileImageSize.square));

		// Uses <= so the request fires when the count reaches zero.
		if (_numFbFriends <= 0)
		{
			RequestFacebookLeaderboard();
		}
	}

	void OnFacebookAppRequestCompleteAction(FB_AppRequestResult result)
	{
		// Logs the request result and removes itself, so it runs once per subscription.
		Debug.Log(result.ReuqestId + "==" + result.Recipients[0] + "==" + result.IsSucceeded);
		SPFacebook.OnAppRequestCompleteAction -= OnFacebookAppRequestCompleteAction;
		if (result.Error != null)
		{
			Debug.Log("=-=-=-" + result.Error);
		}
	}

	public void OnClickedFacebookPosting()
	{
		// One-shot handler; it removes itself when the posting result arrives.
		SPFacebook.OnPostingCompleteAction += OnFacebookPostingCompleteAction;
		SPFacebook fb = SPFacebook.Instance;

		string facebookPostingDesc = Localization.Get("FbPostingDesc");
		fb.FeedShare(string.Empty, "https://play.google.com/store/apps/details?id=com.example.game", Localization.Get("CounterKnights"), string.Empty, facebookPostingDesc, "https://images.example/posting.png", string.Empty, string.Empty, string.Empty);
	}

	void OnFacebookPostingCompleteAction(FB_PostResult result)
	{
		SPFacebook.OnPostingCompleteAction -= OnFacebookPostingCompleteAction;

		// The reward is given once: if the status is already 1, the posting result is ignored.
		int currPostingStatus = NsMyInfo.instance.GetGameStatus(GameStatusType.IsRewardedFbPosting);
		if (currPostingStatus == 1)
			return;

		if (result.IsSucceeded)
		{
			// The status is set and saved before the currency request, so a later post in this
			// session is ignored even before the grant returns.
			NsMyInfo.instance.SetGameStatus(GameStatusType.IsRewardedFbPosting, 1);
			NsPlayfabManager.instance.SendUserData("gameStatus", NsStringUtil.FromArray(NsMyInfo.instance.gameStatus));
			// Adds 50 of the "JW" currency; the callback stores the returned balance in jewel,
			// shows the reward dialog and hides the bonus marker.
			NsPlayfabManager.instance.RequestAddVirtualCurrency("JW", 50, (ModifyUserVirtualCurrencyResult vcResult) =>
			{
				NsMyInfo.instance.jewel = vcResult.Balance;
				NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("GiveReward"), DislogBoxType.OneButton, null, null, true);

				GameObject bonus = FFUtil.GetTransformByName(_facebookPostingButton.transform, "Bonus").gameObject;
				bonus.SetActive(false);
			});
		}
	}
}

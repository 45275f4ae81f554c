/*
 * Exercises in-app purchasing and content pack locking through store commands, billing test hooks
 * and direct pack calls. Restart rebuilds scene 2 from scratch and runs a change after the scene
 * is built but before its objects wake, so an inspector-style edit applies at startup. Item reads
 * a pack item's sprite name for "Image" and its label text for any other part. OpenSecondGroup
 * walks from the title to the second pack group.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class StoreTests : SceneTest
{
	/// <summary>
	/// Skips null entries, so it still works after a null content entry has been inserted.
	/// </summary>
	static ContentPack Pack(string name) { return LevelManager.Instance.content.First(p => p != null && p.name == name); }

	// Starts the player afresh with a change made to the game scene before its objects wake, as
	// another inspector value would.
	void Restart(Action change)
	{
		// The engine is reset and BuildScene replaced before loading; the two frames let the
		// objects wake and start before Report is read.
		Engine.Reset();
		Engine.BuildScene = i => { Scenes.Build(i); change(); };
		Engine.LoadScene(2);
		host = new Host();
		host.Frames(2);
		output.AddRange(host.Report());
	}

	static string Item(int n, string part) { Transform t = Host.Find("Pack Item " + n).transform.Find(part); return part == "Image" ? t.GetComponent<UISprite>().spriteName : t.GetComponent<UILabel>().text; }

	void OpenSecondGroup() { Do("key Return", "click Main Button", "click Impeccaball Packs"); }

	[Fact]
	public void TheStoreListsTheLockedPacksWithPricesOnceBillingIsConfirmed()
	{
		Do("wait 0.1", "products");
		// Only the locked incrediball pack is listed as a product, and its price appears once
		// billing support is confirmed.
		Assert.Equal(new[] { "log: Product: contentpack_incrediball" }, output.Where(l => l.StartsWith("log: Product:")));
		Assert.Contains("store: products contentpack_incrediball €1.99", output);
		Assert.Contains("store: available contentpack_incrediball €1.99", output);

		// A wrapper created before support is confirmed refuses purchases and logs an error; one
		// frame later CanPurchase turns true.
		var early = new AndroidIABWrapper(new[] { "contentpack_x" }, "key");
		Assert.False(early.CanPurchase());
		early.PurchaseProduct("contentpack_x");
		Assert.Contains("error: AndroidIABWrapper Tried to make purchase but In-App-Billing not supported.", Engine.Log);
		host.Frames(1);
		Assert.True(early.CanPurchase());
		early.Dispose();
	}

	[Fact]
	public void BuyingFailsUnpaidAndOnlyAPrefixedPurchaseUnlocksThePack()
	{
		// Buying without payment fails; a purchase without the contentpack_ prefix succeeds but
		// unlocks nothing, so the group still shows incrediball locked and demo present.
		Assert.Contains("store: purchase failed: unpaid: contentpack_incrediball was not paid for", Do("buy contentpack_incrediball"));
		GoogleIAB.MarkBoughtForTest("incrediball");
		Assert.Contains("store: bought incrediball", Do("buy incrediball"));
		Assert.True(Pack("incrediball").IsLocked);
		OpenSecondGroup();
		Assert.Equal("lock_icon", Item(2, "Image"));
		Assert.Equal("[ffffff]Demo", Item(3, "Label"));

		// The prefixed purchase unlocks incrediball, hides demo and sets its achievement to 100,
		// so the wheel lists Incrediball and has no fourth item.
		GoogleIAB.MarkBoughtForTest("contentpack_incrediball");
		Assert.Contains("store: bought contentpack_incrediball", Do("buy contentpack_incrediball"));
		Assert.False(Pack("incrediball").IsLocked);
		Assert.True(Pack("demo").IsHidden);
		Assert.Equal(100.0, PlayGamesPlatform.Instance.Achievements["achievement_incrediball"]);
		Do("click Back", "click Impeccaball Packs");
		Assert.Equal("[ffffff]Incrediball", Item(2, "Label"));
		Assert.Null(Host.Find("Pack Item 3"));
	}

	[Fact]
	public void RestoreReplaysOwnedPurchasesAndAFailedQueryReportsOnBothEvents()
	{
		// With nothing owned, restore only reports "restored"; once the pack is owned, restore
		// replays the purchase and unlocks it.
		var restored = Do("restore");
		Assert.DoesNotContain(restored, l => l.StartsWith("store: bought"));
		Assert.Contains("store: restored", restored);
		Assert.True(Pack("incrediball").IsLocked);
		GoogleIAB.MarkBoughtForTest("contentpack_incrediball");
		Assert.Contains("store: bought contentpack_incrediball", Do("restore"));
		Assert.False(Pack("incrediball").IsLocked);

		// When inventory queries fail, both the product list and the restore report the failure.
		GoogleIAB.failInventoryQueriesForTest = true;
		var failed = Do("restore");
		Assert.Contains("store: product list failed: inventory query failed", failed);
		Assert.Contains("store: restore failed: inventory query failed", failed);
	}

	[Fact]
	public void AProfileUnlockingAllContentUnlocksEveryPack()
	{
		// Setting unlockAllContent before the objects wake leaves no pack locked.
		Restart(() => Object.FindObjectOfType<ReleaseProfile>().unlockAllContent = true);
		Assert.All(LevelManager.Instance.content, p => Assert.False(p.IsLocked));
	}

	[Fact]
	public void ACollectionIsLockedOrHiddenOnlyWhenEveryPackListingItIs()
	{
		LevelManager levels = LevelManager.Instance;
		// A collection counts as locked only while every pack listing it is locked: adding an
		// unlocked pack unlocks it, and locking that pack locks it again.
		LevelCollection incrediball = levels.levelCollections.First(c => c.name == "Incrediball");
		Assert.True(incrediball.IsLocked);
		ContentPack other = new GameObject("other").AddComponent<ContentPack>();
		other.levelcollections = new[] { incrediball }.ToList();
		levels.AddContent(other);
		Assert.False(incrediball.IsLocked);
		other.IsLocked = true;
		Assert.True(incrediball.IsLocked);

		// A collection is hidden only when all its packs are hidden, and hidden collections drop
		// out of the count, from 11 to 10.
		other.Hide();
		Assert.False(incrediball.IsHidden);
		Pack("incrediball").Hide();
		Assert.True(incrediball.IsHidden);
		Assert.Equal(10, levels.GetLevelCollectionCount());
		Pack("incrediball").UnHide();
		Assert.Equal(11, levels.GetLevelCollectionCount());

		// ResetLockStateToDefault restores each pack's own default: incrediball locked again and
		// fullgame unlocked.
		Pack("incrediball").IsLocked = false;
		Pack("incrediball").ResetLockStateToDefault();
		Pack("fullgame").ResetLockStateToDefault();
		Assert.True(Pack("incrediball").IsLocked);
		Assert.False(Pack("fullgame").IsLocked);
	}

	[Fact]
	public void AnEmptyContentEntryLogsItsErrorAndTheRestLoads()
	{
		// A null content entry logs an error, yet all 11 collections load and the second group
		// still starts at Impeccaball.
		Restart(() => Object.FindObjectOfType<LevelManager>().content.Insert(1, null));
		Assert.Contains("log: error: Tried to add ContentPack but reference was null!", output);
		Assert.Equal(11, LevelManager.Instance.levelCollections.Count);
		OpenSecondGroup();
		Assert.Equal("[ffffff]Impeccaball", Item(0, "Label"));
	}
}

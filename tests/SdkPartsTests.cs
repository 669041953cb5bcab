/*
 * Tests SDK pieces on their own, with no Scene session: the save data container's write and read
 * round trip, lookups in the collectible, buyable and achievement lists, the two-way id mapping of
 * the scriptable save database, and edge-triggered player input in the video player. The small
 * types at the top support these tests. SavedWithHooks records which hooks ran, Skin supplies a
 * guid, and GameVideoPlayer stubs the abstract members so AnyPlayerInput can be called.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using Xunit;

[Serializable]
public class SavedWithHooks : ISaveCallbackReceiver
{
    public int value;
    public bool beforeSave;
    /// <summary>
    /// Not serialized, so a copy that is read back starts false; a true value therefore proves
    /// OnAfterLoad ran on load and was not copied from the original.
    /// </summary>
    [NonSerialized] public bool afterLoad;

    public void OnBeforeSave() => beforeSave = true;

    public void OnAfterLoad() => afterLoad = true;
}

public class Skin : ScriptableObject, IDatabaseSaved
{
    public string guid;

    public string GetGuid() => guid;
}

public class GameVideoPlayer : BaseVideoPlayer
{
    public override void Init(string clipName, RenderTexture texture) { }
    public override System.Collections.IEnumerator DisplayVideo() { yield break; }
    public override void Pause() { }
    public override void Resume() { }
    public override void Hide() { }
}

public class SdkPartsTests
{
    [Fact]
    public void ContainerWritesThenReadsBackThroughSurrogateAndHooks()
    {
        SaveDataContainer container = new SaveDataContainer();
        SavedWithHooks hooked = new SavedWithHooks { value = 7 };
        // Only indices 0 and 2 are written, so index 1 (a gap) and index 3 (past the end) are both
        // expected to read back as null.
        container.WriteData(0, hooked);
        container.WriteData(2, new Vector3 { x = 1, y = 2, z = 3 });

        // The hook sets the flag on the original object during the write.
        Assert.True(hooked.beforeSave);
        SavedWithHooks read = (SavedWithHooks)container.ReadData(0);
        Assert.Equal(7, read.value);
        Assert.True(read.afterLoad);
        Assert.Null(container.ReadData(1));
        Assert.Null(container.ReadData(3));
        Vector3 position = (Vector3)container.ReadData(2);
        Assert.Equal((1f, 2f, 3f), (position.x, position.y, position.z));
        // A type the container does not save is written without error but reads back as null.
        container.WriteData(4, new System.Text.StringBuilder("not a saved type"));
        Assert.Null(container.ReadData(4));
    }

    [Fact]
    public void CollectibleListFindsByMapIndexAndTypeAndSetsSize()
    {
        CollectibleList list = ScriptableObject.CreateInstance<CollectibleList>();
        CollectibleData coin = new CollectibleData { associatedMap = "Forest", collectibleIndex = 2, type = CollectibleData.CollectibleType.Coin };
        list.AllCollectibleData = new CollectibleDataDirectory();
        // Lookups go by type group, then by map group name, then by collectibleIndex; the three
        // misses change one key each.
        list.AllCollectibleData.subDirectories.Add(new CollectibleGroup { Name = "Coins", type = CollectibleData.CollectibleType.Coin, collectibleMapGroup = new List<CollectibleMapGroup>
        {
            new CollectibleMapGroup { Name = "Forest", collectibleGroup = new List<CollectibleData> { coin } }
        } });

        Assert.Same(coin, list.GetCollectible("Forest", 2, CollectibleData.CollectibleType.Coin));
        Assert.Null(list.GetCollectible("Forest", 3, CollectibleData.CollectibleType.Coin));
        Assert.Null(list.GetCollectible("Cave", 2, CollectibleData.CollectibleType.Coin));
        Assert.Null(list.GetCollectible("Forest", 2, CollectibleData.CollectibleType.Scroll));
        Assert.True(list.SetCollectibleAdditionalInfo("Forest", 2, CollectibleData.CollectibleType.Coin, CollectibleData.SizeInfo.Large));
        Assert.Equal(CollectibleData.SizeInfo.Large, coin.size);
        // Returns false when no collectible matches, here because the map is unknown.
        Assert.False(list.SetCollectibleAdditionalInfo("Cave", 2, CollectibleData.CollectibleType.Coin, CollectibleData.SizeInfo.Small));
    }

    [Fact]
    public void BuyableListFindsByNameAndNamesSkins()
    {
        BuyableList list = ScriptableObject.CreateInstance<BuyableList>();
        BuyableData hat = new BuyableData { UniqueName = "Hat", cost = 10 };
        // The first directory is empty, so GetBuyable must search past it.
        list.AllBuyableData = new[] { new BuyableDataDirectory { buyables = new BuyableData[0] }, new BuyableDataDirectory { buyables = new[] { hat } } };

        Assert.Same(hat, list.GetBuyable("Hat"));
        Assert.Null(list.GetBuyable("Cape"));
        // The expected names show the first argument choosing the prefix and the second being
        // padded to two digits: (1, 3) gives "Skin_SH_03" and (4, 7) gives "Skin_07".
        Assert.Equal("Skin_SH_03", BuyableList.GetBuyableSkinName(1, 3));
        Assert.Equal("Skin_07", BuyableList.GetBuyableSkinName(4, 7));
    }

    [Fact]
    public void ScriptableSaveDatabaseMapsIdsAndScriptablesBothWays()
    {
        ScriptableSaveDatabase database = ScriptableObject.CreateInstance<ScriptableSaveDatabase>();
        Skin red = ScriptableObject.CreateInstance<Skin>(), blue = ScriptableObject.CreateInstance<Skin>(), unknown = ScriptableObject.CreateInstance<Skin>();
        red.guid = "red";
        blue.guid = "blue";
        unknown.guid = "unknown";
        // Groups are keyed by assembly-qualified type name, so lookups with typeof(Buyable) find
        // no group and return null. An object that is missing from an existing group gives ""
        // instead.
        string group = typeof(Skin).AssemblyQualifiedName;
        database.scriptableDataBase[group] = new ScriptableSaveDatabase.DataBaseGroup { entries = new List<ScriptableObject> { red, blue } };

        Assert.Same(blue, database.GetScriptableReferenceFromSavableID(typeof(Skin), "blue"));
        Assert.Null(database.GetScriptableReferenceFromSavableID(typeof(Skin), "green"));
        Assert.Null(database.GetScriptableReferenceFromSavableID(typeof(Buyable), "blue"));
        Assert.Equal("red", database.GetSavableIDFromScriptable(typeof(Skin), red));
        Assert.Equal("", database.GetSavableIDFromScriptable(typeof(Skin), unknown));
        Assert.Null(database.GetSavableIDFromScriptable(typeof(Buyable), red));

        List<string> ids = null;
        // The null entry is skipped, so [blue, null, red] yields ["blue", "red"].
        database.GetSavableIDsFromScriptableList(typeof(Skin), new List<Skin> { blue, null, red }, ref ids);
        Assert.Equal(new[] { "blue", "red" }, ids);
        List<Skin> skins = null;
        // With false, the unknown "green" keeps a null slot; with true it is dropped.
        database.GetScriptableReferencesFromSavableIDList(typeof(Skin), new List<string> { "red", "green", "blue" }, false, ref skins);
        Assert.Equal(new[] { red, null, blue }, skins);
        List<Skin> found = null;
        database.GetScriptableReferencesFromSavableIDList(typeof(Skin), new List<string> { "red", "green" }, true, ref found);
        Assert.Equal(new[] { red }, found);
    }

    /// <summary>
    /// A scriptable type with no database group.
    /// </summary>
    class Buyable : ScriptableObject { }

    [Fact]
    public void AchievementListFindsByNameAndDirectoryAndRenamesADuplicate()
    {
        AchievementList list = ScriptableObject.CreateInstance<AchievementList>();
        AchievementData first = new AchievementData { uniqueName = "Collect_20" }, second = new AchievementData { uniqueName = "Collect_20" };
        AchievementGroup coins = new AchievementGroup { Name = "Coins", achievementGroup = new List<AchievementData> { first, second } };
        list.AllAchievementData = new AchievementDataDirectory { subDirectories = new List<AchievementGroup> { coins } };
        // The dictionary is cleared so that the lookups below cannot rely on earlier entries.
        list.AchievementDictionary = null;

        Assert.Same(first, list.GetAchievement("Collect_20"));
        // The second "Collect_20" is found under the suffixed name "Collect_20_copy".
        Assert.Same(second, list.GetAchievement("Collect_20_copy"));
        Assert.Null(list.GetAchievement("Collect_30"));
        Assert.Same(coins, list.GetDirectory("Coins"));
        Assert.Null(list.GetDirectory("Levels"));
        // first is added again, yet the expected result lists each achievement only once.
        coins.achievementGroup.Add(first);
        Assert.Equal(new[] { first, second }, list.GetAllAchievements());
    }

    [Fact]
    public void AnyPlayerInputIsTrueOnlyInTheFrameAButtonWentDown()
    {
        GameVideoPlayer videoPlayer = new GameObject("Video").AddComponent<GameVideoPlayer>();
        // The pressing player is second in AllPlayers, so the check must cover more than the first
        // player.
        Player player = new Player();
        ReInput.players.AllPlayers.Add(new Player());
        ReInput.players.AllPlayers.Add(player);

        // No press gives false, a press gives true on the next frame, and a later frame with no
        // new press gives false again.
        EngineLoop.RunFrame();
        Assert.False(videoPlayer.AnyPlayerInput());
        player.PressButton();
        EngineLoop.RunFrame();
        Assert.True(videoPlayer.AnyPlayerInput());
        EngineLoop.RunFrame();
        Assert.False(videoPlayer.AnyPlayerInput());
    }
}

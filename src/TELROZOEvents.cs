/*
 * Holds one public delegate field per game event on a single MonoBehaviour, with a static raiser
 * for each. Any code can fire an event without holding a reference to the hub. Listeners add
 * themselves with += on Instance's fields, as the game state does for onTilesHaveSettled, and are
 * called in subscription order. Each raiser tests Instance with Unity's object truth test, so an
 * event fired before the hub's Awake, or after it is destroyed, is dropped instead of throwing.
 * The fields are public delegates, so any code can also replace or clear every listener with =.
 */
using System;
using UnityEngine;

/// <summary>
/// The scene's event hub. Each event is a delegate field; its static raiser invokes it when the
/// hub exists and something listens.
/// </summary>
public class TELROZOEvents : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; a second hub in the scene takes over every raiser.
    /// </summary>
    public static TELROZOEvents Instance { get; private set; }

    public Action onBackEvent;
    public Action onRemainingMovesChange;
    public Action onReturnToGame;
    public Action onStoreClosed;
    public Action onAdDisplayed;
    public Action onAdDidntPlay;
    public Action onAdClosed;
    public Action<bool> onGooglePlayReady;
    public Action<eTELROZOLevelNames> onSelectScene;
    public Action<string> onItemPurchaseSuccess;
    public Action<string, int> onItemPurchaseFailed;
    public Action<int> onGoldUpdated;
    public Action<int> onFakeGoldUpdate;
    public Action onShowLevelUp;
    public Action onNukeExploded;

    public Action<bool> onEnableTiles;
    public Action<bool> onForceEnableTiles;
    public Action<eTileActiveState> onRevertFromOverride;
    public Action onTileSelectionVerify;
    public Action onTileDestructionStarts;
    public Action onChainReactionStart;
    public Action onTilesHaveSettled;
    public Action onUpdateTileTimer;
    public Action onNewInfection;
    public Action<DBTypes.TILES> onTileCleared;
    public Action<TELROZOTile> onSpawnCollectable;
    public Action<string> onSetEffect;
    public Action<int> onSetDamageToEnemyText;
    public Action<int, int> onHeroSetWeaponEffect;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// ?.Invoke reads the field once, so a listener that unsubscribes during the call does not
    /// break it. An exception thrown by one listener stops the listeners after it.
    /// </summary>
    public static void OnBack() { if (Instance) Instance.onBackEvent?.Invoke(); }
    public static void OnRemainingMovesChange() { if (Instance) Instance.onRemainingMovesChange?.Invoke(); }
    public static void OnStoreClosed() { if (Instance) Instance.onStoreClosed?.Invoke(); }
    public static void OnAdDisplayed() { if (Instance) Instance.onAdDisplayed?.Invoke(); }
    public static void OnAdDidntPlay() { if (Instance) Instance.onAdDidntPlay?.Invoke(); }
    public static void OnAdClosed() { if (Instance) Instance.onAdClosed?.Invoke(); }
    public static void OnGooglePlayReady(bool ready) { if (Instance) Instance.onGooglePlayReady?.Invoke(ready); }
    public static void OnSelectScene(eTELROZOLevelNames scene) { if (Instance) Instance.onSelectScene?.Invoke(scene); }
    public static void OnItemPurchaseSuccess(string id) { if (Instance) Instance.onItemPurchaseSuccess?.Invoke(id); }
    public static void OnItemPurchaseFailed(string id, int error) { if (Instance) Instance.onItemPurchaseFailed?.Invoke(id, error); }
    public static void OnGoldUpdated(int coins) { if (Instance) Instance.onGoldUpdated?.Invoke(coins); }
    public static void OnFakeGoldUpdate(int coins) { if (Instance) Instance.onFakeGoldUpdate?.Invoke(coins); }
    public static void OnShowLevelUp() { if (Instance) Instance.onShowLevelUp?.Invoke(); }
    public static void OnNukeExploded() { if (Instance) Instance.onNukeExploded?.Invoke(); }

    public static void OnEnableTiles(bool enable) { if (Instance) Instance.onEnableTiles?.Invoke(enable); }
    public static void OnForceEnableTiles(bool enable) { if (Instance) Instance.onForceEnableTiles?.Invoke(enable); }
    public static void OnRevertFromOverride(eTileActiveState state) { if (Instance) Instance.onRevertFromOverride?.Invoke(state); }
    public static void OnTileSelectionVerify() { if (Instance) Instance.onTileSelectionVerify?.Invoke(); }
    public static void OnTileDestructionStarts() { if (Instance) Instance.onTileDestructionStarts?.Invoke(); }
    public static void OnChainReactionStart() { if (Instance) Instance.onChainReactionStart?.Invoke(); }
    public static void OnTilesHaveSettled() { if (Instance) Instance.onTilesHaveSettled?.Invoke(); }
    public static void OnUpdateTileTimer() { if (Instance) Instance.onUpdateTileTimer?.Invoke(); }
    public static void OnNewInfection() { if (Instance) Instance.onNewInfection?.Invoke(); }
    public static void OnTileCleared(DBTypes.TILES tile) { if (Instance) Instance.onTileCleared?.Invoke(tile); }
    public static void OnSpawnCollectable(TELROZOTile tile) { if (Instance) Instance.onSpawnCollectable?.Invoke(tile); }
    public static void OnSetEffect(string effect) { if (Instance) Instance.onSetEffect?.Invoke(effect); }
    public static void OnSetDamageToEnemyText(int damage) { if (Instance) Instance.onSetDamageToEnemyText?.Invoke(damage); }
    public static void OnHeroSetWeaponEffect(int tile_index, int chain_length) { if (Instance) Instance.onHeroSetWeaponEffect?.Invoke(tile_index, chain_length); }
}

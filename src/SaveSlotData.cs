/*
 * Base for one slot's data: FillDatas captures game state, ApplyDatas restores it, and the save
 * container calls the load and save hooks.
 */
using System;
using Magic.Helpers;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public abstract class SaveSlotData : ISaveCallbackReceiver
{
	public bool IsCurrentSlotSave { get; set; }

	public abstract void OnAfterLoad();

	public abstract void OnBeforeSave();

	public abstract void FillDatas();

	public abstract void ApplyDatas();
}

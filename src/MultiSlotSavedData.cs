/*
 * Keeps a list of per-slot save objects, indexed by slot number, on top of the base save data.
 * Reading restores a list of presence flags and then one slot object per true flag. Filling writes
 * them back in that same order, after first rebuilding the current slot from live game state.
 */
using System;
using System.Collections.Generic;
using Magic.Helpers;

[Serializable]
public abstract class MultiSlotSavedData : AllSavedData
{
	public List<SaveSlotData> saveSlotsDatas;

	/// <summary>
	/// -1 means no slot is selected, and the slot accessors treat it as nothing to read or apply.
	/// </summary>
	public int CurrentSlot { get; set; } = -1;

	public abstract int SlotCount { get; }

	public abstract Type SaveSlotDataType { get; }

	protected bool JustDeleteSlot { get; set; }

	public T GetCurrentSlotData<T>() where T : SaveSlotData
	{
		return GetSlotData<T>(CurrentSlot);
	}

	public T GetSlotData<T>(int slotIndex) where T : SaveSlotData
	{
		if (saveSlotsDatas == null || slotIndex == -1 || slotIndex >= saveSlotsDatas.Count)
		{
			return default(T);
		}
		// The as-cast gives null when the slot holds some other SaveSlotData subtype.
		return saveSlotsDatas[slotIndex] as T;
	}

	public void ResetSlotData(int slotIndex)
	{
		if (saveSlotsDatas == null)
		{
			saveSlotsDatas = new List<SaveSlotData>();
		}
		// Pads with nulls so the index exists; for example, an empty list and slotIndex 2 give
		// [null, null, new slot].
		while (saveSlotsDatas.Count <= slotIndex)
		{
			saveSlotsDatas.Add(null);
		}
		try
		{
			saveSlotsDatas[slotIndex] = (SaveSlotData)Activator.CreateInstance(SaveSlotDataType);
		}
		catch (Exception ex)
		{
			MagicDebug.DebugLogException(ex, null);
		}
	}

	public void DeleteSlotData(int slotIndex, bool save = false)
	{
		if (saveSlotsDatas == null || slotIndex == -1 || slotIndex >= saveSlotsDatas.Count)
		{
			return;
		}
		saveSlotsDatas[slotIndex] = null;
		if (save)
		{
			// The flag keeps FillSaveDataContainer from rebuilding the current slot over the
			// cleared one and from skipping the write, so the null reaches the container.
			JustDeleteSlot = true;
			SaveManager.SaveNormalSave(null);
		}
	}

	public void ApplyCurrentSlotSaveData()
	{
		ApplySlotSaveData(CurrentSlot);
	}

	public void ApplySlotSaveData(int slotIndex)
	{
		if (slotIndex != -1 && slotIndex < saveSlotsDatas.Count)
		{
		saveSlotsDatas[slotIndex]?.ApplyDatas();
		}
	}


	protected override void EffectiveReadSaveData()
	{
		base.EffectiveReadSaveData();
		if (saveSlotsDatas == null)
		{
			saveSlotsDatas = new List<SaveSlotData>();
		}
		else
		{
			saveSlotsDatas.Clear();
		}
		List<bool> list = ReadNextSaveData<List<bool>>();
		for (int i = 0; list != null && i < list.Count; i++)
		{
			if (list[i])
			{
				SaveSlotData item = ReadNextSaveData<SaveSlotData>();
				saveSlotsDatas.Add(item);
			}
			else
			{
				// A null placeholder keeps each list index equal to its slot number.
				saveSlotsDatas.Add(null);
			}
		}
	}

	public override void FillSaveDataContainer()
	{
		base.FillSaveDataContainer();
		if (CurrentSlot != -1 && !JustDeleteSlot)
		{
			ResetSlotData(CurrentSlot);
			saveSlotsDatas[CurrentSlot].FillDatas();
		}
		List<bool> list = new List<bool>(saveSlotsDatas.Count);
		for (int i = 0; i < saveSlotsDatas.Count; i++)
		{
			list.Add(saveSlotsDatas[i] != null);
		}
		// With no current slot nothing is written, and currentDataIndex instead skips one entry
		// for the flags and one per present slot. For example, slots [A, null, C] skip 3 entries,
		// so later data keeps its position.
		if (CurrentSlot == -1 && !JustDeleteSlot)
		{
			currentDataIndex++;
			for (int j = 0; j < saveSlotsDatas.Count; j++)
			{
				if (list[j])
				{
					currentDataIndex++;
				}
			}
			return;
		}
		JustDeleteSlot = false;
		WriteNextSaveData(list);
		for (int k = 0; k < saveSlotsDatas.Count; k++)
		{
			if (list[k])
			{
				// Records which of the written slots was active when the save was made.
				saveSlotsDatas[k].IsCurrentSlotSave = k == CurrentSlot;
				WriteNextSaveData(saveSlotsDatas[k]);
			}
		}
	}
}

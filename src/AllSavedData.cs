using Magic.Helpers;
using Rewired;
using System;
using System.Linq;

// #########################################################
/// The All Saved Data Class
///
/// In the AllSavedData file you will find the container for the save/load data. Most
/// of it is already done, except for section 1 and 2 that are the most likely what
/// you will need to change. Most likely in section 1, where you will need to change some
/// object types for the data you will want to save and in section 2, where you will
/// need to change the SaveGameData and the LoadGameData functions.
///
///
///    TABLE OF CONTENT 
/// 1. Data Container
/// 	- BASE DATA
///     - INFINITE DATA
/// 
/// 2. Saving/Loading
/// 	- SAVE/LOAD SYSTEM
///
/// 3. Called at Compile Time
/// 
///
// #########################################################

// #########################################################
// Section 1. Data Container
//
// The Data Container is where you will put all the data that will be part of the save file.
// You can define some default values before if you want one value to be set by default
// when you start a new game.
//
// You can create an internal class it you want to have complex data structure while keeping
// it clean. The data can be manipulated directly from another script but it is better to
// keep the encapsulation in case you need some special function called after a variable is modify.
//
// #########################################################

public abstract class AllSavedData
{
    #region ------------------------------------------ CONTAINER ---------------------------------

    /// <summary>
    /// Ordered slots; read order must match write order because indexes are positional.
    /// </summary>
    protected SaveDataContainer container;
    protected int currentDataIndex;

    public SaveDataContainer GetSaveDataContainer
    {
        get
        {
            // Lazily created so callers always receive a container.
            if (container == null)
            {
                container = new SaveDataContainer();
            }
            return container;
        }
    }
    #endregion
    #region Save
    /// <summary>
    /// default save function that fill the container with the saveDataContainer in system which should call all other save function.
    /// IMPORTANT: ALL SAVE FUNCTION SHOULD BE OVERRIDDEN TO CARRY THE SYSTEM SAVE REFERENCE TO THE DEEPER LEVEL
    /// </summary>
    public virtual void FillSaveDataContainer()
    {
        if (container == null)
        {
            container = new SaveDataContainer();
        }

        // Resets the slot cursor so the system data always lands in slot 0.
        currentDataIndex = 0;
        WriteNextSaveData(SaveManager.GetSystemSavedData());
    }

    /// <summary>
    /// fill save data container for a specific systemsave data
    /// </summary>
    /// <param name="systemDataToSave"></param>
    public virtual void FillSystemSaveDataContainer(SystemSaveData systemDataToSave)
    {
        if (container == null)
        {
            container = new SaveDataContainer();
        }

        currentDataIndex = 0;
        WriteNextSaveData(systemDataToSave);
    }
    #endregion

    #region Load
    /// <summary>
    /// Any read failure is logged and swallowed; system data may then be left unchanged.
    /// </summary>
    public void ReadSaveData()
    {
        try
        {
            EffectiveReadSaveData();
        }
        catch (Exception e)
        {
            MagicDebug.DebugLogException(e);
        }
    }

    protected virtual void EffectiveReadSaveData()
    {
        currentDataIndex = 0;
        // Reads slot 0, matching the write order in FillSaveDataContainer.
        SaveManager.SetSystemSavedData(ReadNextSaveData<SystemSaveData>());
    }
    #endregion

    #region Data Container utilitaries
    /// <summary>
    /// write specific data in savedata container for a specific id
    /// </summary>
    /// <updated>
    /// iOS Fix
    ///     - Call the virtual GetSaveDataContainer instead of SaveDataContainer since it can
    ///       be overridden by a child class to call a different container. 
    ///
    /// </updated>
    public virtual void FillSaveDataContainer(int id, object data)
    {
        GetSaveDataContainer.WriteData(id, data);
    }

    /// <summary>
    /// Returns default on a null container, missing slot or wrong type, hiding the cause.
    /// </summary>
    public virtual T ReadSaveData<T>(int id)
    {
        try
        {
            //return the data according to the given index
            if (container != null)
            {
                return (T)container.ReadData(id);
            }
        }
        catch (Exception)
        {
        }

        return default(T);
    }

    public virtual T ReadNextSaveData<T>()
    {
        try
        {
            // Advances before reading, so a failed read still moves the cursor and later reads
            // stay aligned.
            currentDataIndex++;
            return (T)GetSaveDataContainer.ReadData(currentDataIndex - 1);
        }
        catch (Exception)
        {
        }
        return default(T);
    }

    public void WriteNextSaveData(object data)
    {
        try
        {
            // Unlike ReadNextSaveData this does not create the container; with none, writes are
            // dropped and the cursor does not move.
            if (container != null)
            {
                container.WriteData(currentDataIndex, data);
                currentDataIndex++;
            }
        }
        catch (Exception) { }
    }

    public virtual void ResetSaveData()
    {
        container = new SaveDataContainer();
    }

    /// <summary>
    /// Throws if data is not a SaveDataContainer; on success it immediately reloads system data.
    /// </summary>
    public virtual void SetSaveDataContainer(object data)
    {
        container = (SaveDataContainer)data;
        ReadSaveData();
    }
    #endregion
}

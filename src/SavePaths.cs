/*
 * Builds three file names from a prefix and an index, each starting with the platform separator so
 * it can follow a folder path. For example, with '/' as the separator, prefix "p" and index 0 give
 * "/p_save_game_0.gd".
 */
using System.IO;

public struct SavePaths
{
  public string pathSave;

  public string pathTemp;

  public string pathTempComplete;

  public SavePaths(string prefix, int index = 0)
  {
    pathSave = Path.DirectorySeparatorChar.ToString() + prefix + "_save_game_" + index + ".gd";
    pathTemp = Path.DirectorySeparatorChar.ToString() + prefix + "_TEMP_" + index + ".gd";
    pathTempComplete = Path.DirectorySeparatorChar + prefix + "_CompleteSavesTemp_" + index;
  }
}

namespace ReplayManagerAPI
{
  using System.Collections.Generic;

  /// <summary>
  /// This class is designed to hold the restore name and the path mappings for each file.
  /// </summary>
  public class DatabaseRestoreInfo
  {
    /// <summary>
    /// Gets or sets the name of the restore
    /// </summary>
    public string RestoreName { get; set; }

    /// <summary>
    /// Gets or sets a dictionary containing "old path (key)", "new path (value)"
    /// </summary>
    public Dictionary<string, string> RestorePaths { get; set; }

    /// <summary>
    /// Starts with an empty map so entries can be added without a null check.
    /// </summary>
    public DatabaseRestoreInfo()
    {
      this.RestorePaths = new Dictionary<string, string>();
    }

  }
}

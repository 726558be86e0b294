namespace ReplayManagerAPI
{
  using System.Collections.Generic;

  /// <summary>
  /// Holds a database name, its instance and the paths of its files.
  /// </summary>
  public class DatabaseInfo
  {
    /// <summary>
    /// Gets or sets the database name
    /// </summary>
    public string DBName { get; set; }

    /// <summary>
    /// Gets or sets the instance name
    /// </summary>
    public string InstanceName { get; set; }

    /// <summary>
    /// Gets or sets an array of individual database files
    /// </summary>
    public List<string> FileSpecPaths { get; set; }

    /// <summary>
    /// Starts with an empty list so file paths can be added without a null check.
    /// </summary>
    public DatabaseInfo()
    {
      this.FileSpecPaths = new List<string>();
    }
  }
}

/*
 * Lets a control hold and be given the global data source.
 */
namespace ReplayManagerExplorer.Extensions.Common
{
	interface IRMDataSourceCapable
	{
		IRMGlobalDataSource RMDataSource { get; }
		void SetRmDataSurce(IRMGlobalDataSource ds);
	}
}

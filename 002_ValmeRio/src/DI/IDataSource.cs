/*
 * Describes sectioned list data: how many sections, how many rows in each, and a view for each
 * row.
 */
namespace ValmeRio.DI
{
    public interface IDataSource
    {
        int GetNumberOfSection();
        int GetNumberOfRowInSection(int nSection);
        object GetView(int nRow, int nSection);
    }
}

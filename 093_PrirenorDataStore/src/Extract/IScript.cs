/*
 * Named object that yields create, alter, insert and update script text.
 */
namespace Prirenor.DataStore.Extract
{
    public interface IScript
    {
        void SetName(string name);
        string GetCreateScript();
        string GetAlterScript();
        string GetInsertScript();
        string GetUpdateScript();
    }
}

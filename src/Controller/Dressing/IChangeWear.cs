/*
 * Interfaces for setting, clearing and reading a current wear of any type; IChangeWearHander
 * combines both.
 */
namespace Controller.Dressing
{
    public interface IChangeWear
    {
        void ChangeWear<T>(T data);
        void ClearWear();
    }

    public interface IGetChangeWear
    {
        T GetCurrentWear<T>();
    }

    public interface IChangeWearHander : IChangeWear, IGetChangeWear {}
}

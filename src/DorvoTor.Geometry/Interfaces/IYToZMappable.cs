/*
 * Each method returns a T; one maps Y to Z and the other maps back.
 */
namespace DorvoTor.Geometry.Interfaces;

public interface IYToZMappable<T>
{
    T MapYToZ();

    T MapBackYToZ();
}

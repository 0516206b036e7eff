/*
 * Read-only name shared by the material classes and other named objects.
 */
namespace DorvoTor.Common.Interfaces;

public interface IObjectName
{
    string Name { get; }
}

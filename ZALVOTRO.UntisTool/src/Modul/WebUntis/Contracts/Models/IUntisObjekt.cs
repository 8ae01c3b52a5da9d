/*
 * Contract for objects exposing a readable and writable string UntisKey.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;

public interface IUntisObjekt
{
    string UntisKey { get; set; }
}

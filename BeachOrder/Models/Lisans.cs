/*
 * License states used by LisansFilter: licensed is 1, unlicensed is 0.
 */
namespace BeachOrder.Models
{
    public enum Lisans
    {
        Lisansli = 1,
        Lisanssiz = 0
    }
}

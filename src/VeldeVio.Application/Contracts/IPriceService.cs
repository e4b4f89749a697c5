/*
 * Contract for converting a price between an int and a string code.
 */
namespace VeldeVio.Application.Contracts
{
    public interface IPriceService
    {
        int DecodeMrp(string code);
        string EncodeMrp(int mrp);
    }
}

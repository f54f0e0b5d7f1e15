/*
 * Car brand repository class with no members, implementing ICarBrandRepository.
 */
using GALREVAN.Dictionary.Business.CarBrand;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerCarBrandRepository : ICarBrandRepository
{
}

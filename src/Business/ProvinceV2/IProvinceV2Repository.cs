/*
 * Contract for ProvinceV2 storage keyed by Guid: paged and full listings from a
 * Provincev2QueryModel, lookup by Id or by ProvinceCode through FindByCode, save and delete.
 */
using GALREVAN.Dictionary.Models.CountryModels;
using GALREVAN.Framework.Business;

namespace GALREVAN.Dictionary.Business.ProvinceV2;

public interface IProvinceV2Repository
{
    Task<Pagination<Entities.ProvinceV2>> GetAllAsync(Provincev2QueryModel queryModel);

    Task<List<Entities.ProvinceV2>> ListAllAsync(Provincev2QueryModel queryModel);

    Task<Entities.ProvinceV2> FindAsync(Guid id);

    Task<Entities.ProvinceV2> FindByCode(string code);

    Task<Entities.ProvinceV2> SaveAsync(Entities.ProvinceV2 province);

    Task<Entities.ProvinceV2> DeleteAsync(Guid id);
}

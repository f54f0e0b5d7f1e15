/*
 * Contract for province storage: paged and full listings from one ProvinceQueryModel, lookups by
 * int Id or by MaTinhThanhPho, a whole-entity save, a field patch and a delete.
 */
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.Business;

namespace GALREVAN.Dictionary.Business.Province;

public interface IProvinceRepository
{
    Task<Pagination<Entities.Province>> GetAllAsync(ProvinceQueryModel queryModel);

    Task<List<Entities.Province>> ListAllAsync(ProvinceQueryModel queryModel);

    Task<Entities.Province> FindAsync(int id);

    /// <summary>
    /// Takes a MaTinhThanhPho value such as "79", not a row Id.
    /// </summary>
    Task<Entities.Province> FindAsync(string maTinhThanhPho);

    Task<Entities.Province> SaveAsync(Entities.Province province);

    Task<Entities.Province> PatchAsync(ProvinceRequestPatchUpdateModel province);

    Task<Entities.Province> DeleteAsync(int id);
}

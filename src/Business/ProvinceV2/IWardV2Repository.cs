/*
 * Contract for ward storage keyed by Guid. Single-row lookups and delete return nullable results,
 * and FindByProvideCodeAsync returns the wards of one province code.
 */
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models.CountryModels;
using GALREVAN.Framework.Business;

namespace GALREVAN.Dictionary.Business.ProvinceV2;

public interface IWardV2Repository
{
    Task<Pagination<WardV2>> GetAllAsync(WardV2QueryModel queryModel);

    Task<WardV2?> FindAsync(Guid id);

    Task<WardV2?> FindByCodeAsync(string wardCode);

    Task<IEnumerable<WardV2>> FindByProvideCodeAsync(string provinceCode);

    Task<WardV2> SaveAsync(WardV2 ward);

    Task<WardV2?> DeleteAsync(Guid id);
}

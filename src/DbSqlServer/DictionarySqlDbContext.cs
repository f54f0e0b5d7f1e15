/*
 * EF Core context with one table set each for Province, ProvinceV2 and WardV2. Its options arrive
 * through the constructor, so SQLite can take SQL Server's place.
 */
using GALREVAN.Dictionary.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Dictionary.DbSqlServer;

public class DictionarySqlDbContext : DbContext
{
    public DictionarySqlDbContext(DbContextOptions<DictionarySqlDbContext> options) : base(options)
    {
    }

    public DbSet<Province> Provinces { get; set; }

    public DbSet<ProvinceV2> ProvinceV2s { get; set; }

    public DbSet<WardV2> WardV2s { get; set; }
}

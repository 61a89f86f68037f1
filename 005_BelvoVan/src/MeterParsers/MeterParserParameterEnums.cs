/*
 * Property-index enums for building, item, property and room records; all four share values 0 to 7
 * (Changed through Remark) and then number their own fields.
 */
namespace BelvoVan.MeterParsers
{
    internal enum BuildingProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        City = 8,
        Country = 9,
        Street = 10,
        Zip = 11,
        ConstructionTypeId = 12,
        FoundationTypeId = 13,
        Height = 14,
        /// <summary>
        /// Items is the building's nested collection field.
        /// </summary>
        Items = 15,
        RoofShapeId = 16,
        RoofingTypeId = 17,
        TypeOfUse = 18,
    }

    internal enum ItemProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        City = 8,
        Country = 9,
        Street = 10,
        Zip = 11,
        Rooms = 12,
    }

    /// <summary>
    /// Numbered exactly like CustomerProperties up to Zip = 18, with Buildings = 19 added.
    /// </summary>
    internal enum PropertyProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        City = 8,
        Country = 9,
        Devices = 10,
        EmailAddress = 11,
        FaxNumber = 12,
        PhoneNumber = 13,
        PostOfficeBox = 14,
        Street = 15,
        Url = 16,
        VatId = 17,
        Zip = 18,
        Buildings = 19,
    }

    /// <summary>
    /// Same values as ItemProperties, 0 to 11, without Rooms = 12.
    /// </summary>
    internal enum RoomProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        City = 8,
        Country = 9,
        Street = 10,
        Zip = 11,
    }
}

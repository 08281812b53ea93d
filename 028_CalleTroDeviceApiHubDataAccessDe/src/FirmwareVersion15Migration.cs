/*
 * Converts the HeadphonePlugged field on each mobile terminal entry of base station documents from
 * a boolean to a state-name string, and Down converts it back. Up and Down load every document in
 * the "BaseStationDto" collection and pass each one to a document-level helper. That helper walks
 * the MobileTerminals array and hands each entry to a per-field converter. A document is written
 * back only when at least one of its entries changed. Entries whose field is missing, null or
 * already of the target type are skipped, so running either direction again changes nothing more.
 */
using System.Linq;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using LiteDB;
using LiteDbMigrations;

namespace CalleTro.DeviceApiHub.DataAccess.DeviceApiHubMigrations;

[Migration(2, Description = "Migration to firmware version 15")]
public class FirmwareVersion15Migration : DatabaseMigration {
    private const string HeadphonePluggedField = "HeadphonePlugged";
    private const string MobileTerminalsField = "MobileTerminals";

    public override void Up(ILiteDatabase db)
    {
        var baseStations = db.GetCollection("BaseStationDto", BsonAutoId.ObjectId);
        // ToList takes a full snapshot before any Update runs, so the loop writes documents back
        // while iterating a fixed list rather than an open query result.
        var docs = baseStations.FindAll().ToList();
        foreach (var doc in docs)
        {
            // Update is skipped when no entry was converted, so documents without a
            // MobileTerminals array are not rewritten.
            if (UpdateDocument(doc))
            {
                baseStations.Update(doc);
            }
        }
    }

    public override void Down(ILiteDatabase db)
    {
        var baseStations = db.GetCollection("BaseStationDto", BsonAutoId.ObjectId);
        var docs = baseStations.FindAll().ToList();
        foreach (var doc in docs)
        {
            if (RevertDocument(doc))
            {
                baseStations.Update(doc);
            }
        }
    }

    private static bool UpdateDocument(BsonDocument document)
    {
        if (!document.TryGetValue(MobileTerminalsField, out var terminalsValue) || terminalsValue is not { IsArray: true })
            return false;

        var changed = false;
        // There is no early return, so every entry in the array is converted even after the first
        // change sets changed.
        foreach (var item in terminalsValue.AsArray)
        {
            if (UpdateHeadphonePlugField(item.AsDocument))
                changed = true;
        }
        return changed;
    }

    private static bool UpdateHeadphonePlugField(BsonDocument item)
    {
        if (!item.TryGetValue(HeadphonePluggedField, out var oldValue) || oldValue.IsNull || !oldValue.IsBoolean)
            return false;

        // Example: true is stored as the Plugged enum name and false as the Unplugged enum name,
        // each produced by ToString.
        var newValue = oldValue.AsBoolean 
            ? new BsonValue(HeadphonePlug.State.Plugged.ToString()) 
            : new BsonValue(HeadphonePlug.State.Unplugged.ToString());
        item[HeadphonePluggedField] = newValue;
        return true;
    }

    private static bool RevertDocument(BsonDocument document)
    {
        if (!document.TryGetValue(MobileTerminalsField, out var terminalsValue) || terminalsValue is not { IsArray: true })
            return false;

        var changed = false;
        foreach (var item in terminalsValue.AsArray)
        {
            if (RevertHeadphonePlugField(item.AsDocument))
                changed = true;
        }
        return changed;
    }

    private static bool RevertHeadphonePlugField(BsonDocument item)
    {
        if (!item.TryGetValue(HeadphonePluggedField, out var oldValue) || oldValue.IsNull || !oldValue.IsString)
            return false;

        // Only the exact Plugged name maps to true; Unplugged and any other string value become
        // false.
        var newValue = oldValue.AsString == HeadphonePlug.State.Plugged.ToString();
        item[HeadphonePluggedField] = new BsonValue(newValue);
        return true;
    }
}

namespace CalleTro.Production.Application.Models;

/// <summary>
/// The first free production name for a wanted name: the name itself when no production has it,
/// else the name followed by the lowest free number in brackets, e.g. "Show (2)".
/// </summary>
public class StageProductionName
{
    public string NewName { get; }

    public StageProductionName(string name, IEnumerable<string> existingNames)
    {
        var names = new HashSet<string>(existingNames);
        var newName = name;
        for (var number = 1; names.Contains(newName); number++)
        {
            newName = $"{name} ({number})";
        }

        NewName = newName;
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions;

// `Parallel` (v3.0.0): the actions nested in it run at the same time — one list per branch.
public sealed class ParallelBranch
{
    public string Name { get; set; }
    public System.Collections.Generic.List<ActionJson> Actions { get; set; } = new();
}

public sealed class ParallelActionDefinition : IHasSchema
{
    // What the first failing branch does to the others: WaitForAll lets them finish,
    // StopOthers cancels them through the shared token.
    public const string WaitForAll = "WaitForAll";
    public const string StopOthers = "StopOthers";

    // New shape: named branches.
    public System.Collections.Generic.List<ParallelBranch> Branches { get; set; } = new();

    // 2.x shape, kept readable: every action in it becomes its own branch, named after itself.
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public System.Collections.Generic.List<ActionJson> Actions { get; set; }

    /// <summary>
    /// Any other value is rejected by Validate, compared case-insensitively.
    /// </summary>
    public string OnBranchError { get; set; } = WaitForAll;

    // 0 = all branches at once.
    public int MaxConcurrent { get; set; }

    // Branches in execution order, names guaranteed: empty ones are named by their spot,
    // the two shapes resolve to the same list.
    public System.Collections.Generic.List<ParallelBranch> EffectiveBranches()
    {
        // Branches wins whenever it has entries; Actions is used only when Branches is empty and
        // Actions was given, so a document carrying both shapes runs only its Branches.
        var branches = Branches.Count > 0 || Actions == null
            ? Branches
            : Actions.Select(a => new ParallelBranch { Name = a.Name, Actions = new() { a } }).ToList();

        // The name fallback uses the position in this list: the third branch with a blank name
        // becomes Branch3, even when other branches have names.
        return branches.Select((b, i) => new ParallelBranch
        {
            Name = string.IsNullOrWhiteSpace(b.Name) ? $"Branch{i + 1}" : b.Name.Trim(),
            Actions = b.Actions ?? new()
        }).ToList();
    }

    /// <summary>
    /// The Name rule and the cross-branch action-name rule written here are the ones Validate
    /// enforces.
    /// </summary>
    public JObject InputSchema => JObject.FromObject(new
    {
        Branches      = "array of { Name: string, Actions: array<actions> }. The branches run at the same time; the actions inside one branch run one after the other. Name is unique within the Parallel and addresses the branch's result: {{<ParallelName>.Response.Branches.<BranchName>.State}}. Action names must be unique across all branches.",
        OnBranchError = "WaitForAll | StopOthers. When a branch fails: WaitForAll (default) lets the other branches finish, StopOthers cancels them. Either way the Parallel then fails.",
        MaxConcurrent = "int, optional: how many branches run at the same time; 0 or missing = all"
    });

    public JObject OutputSchema => JObject.FromObject(new
    {
        Response = new
        {
            Branches       = "object: per branch name { State: Completed | Failed | Cancelled, Error: string, ElapsedMs: double, Results: array<object> }",
            CompletedCount = "int",
            FailedCount    = "int",
            CancelledCount = "int"
        },
        Meta = new
        {
            StartTime     = "DateTime",
            EndTime       = "DateTime",
            ElapsedMs     = "double",
            BranchCount   = "int",
            MaxConcurrent = "int"
        },
        Status = new
        {
            State    = "Completed | Failed | Cancelled",
            Errors   = "array<string>",
            Warnings = "array<string>"
        }
    });
}

namespace TurboSquad
{
    /// <summary>Takes a step of a chapter over (true) with steps of its own.</summary>
    public interface ITutorialBranch
    {
        bool BranchProcess(int step);
    }
}

namespace TurboSquad
{
    /// <summary>The steps of a tutorial chapter, in order.</summary>
    public class TutorialPack
    {
        public readonly string ChapterName;
        public readonly TutorialStepBase[] Steps;

        public TutorialPack(string chapterName, TutorialStepBase[] steps)
        {
            ChapterName = chapterName;
            Steps = steps;
        }
    }
}

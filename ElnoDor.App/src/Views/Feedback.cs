namespace ElnoDor.App.Views
{
    /// <summary>
    /// The shell's hidden feedback item: a plain page.
    /// </summary>
    public class Feedback : ContentPage
    {
        public Feedback()
        {
            Title = "Feedback";
        }
    }
}

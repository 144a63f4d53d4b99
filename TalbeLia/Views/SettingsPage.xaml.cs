/*
 * Fills the Entry named after each of the four preference keys from Preferences, and writes all
 * four back when Save is clicked.
 */
namespace TalbeLia.Views;

public partial class SettingsPage : ContentPage
{
    // The keys MainPage reads back when it appears again.
    static readonly string[] Keys = { "firstname", "lastname", "bgcolor", "textcolor" };

    public SettingsPage()
    {
        InitializeComponent();
        // A key that was never saved gives an empty Entry.
        foreach (var key in Keys)
            ((Entry)FindByName(key)).Text = Preferences.Default.Get(key, "");
    }

    private void Save_OnClicked(object sender, EventArgs e)
    {
        foreach (var key in Keys)
            Preferences.Default.Set(key, ((Entry)FindByName(key)).Text);
    }
}

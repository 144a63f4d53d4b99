namespace TalbeLia;

public class App : Application
{
    // MainPage sits at the root of the navigation stack, so sign-out's PopToRootAsync returns to it.
    protected override Window CreateWindow(IActivationState activationState) =>
        new Window(new NavigationPage(new MainPage()));
}

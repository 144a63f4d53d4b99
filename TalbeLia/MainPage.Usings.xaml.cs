using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using TalbeLia.Models;
using TalbeLia.Views;
using Path = System.IO.Path;

namespace TalbeLia;

public partial class MainPage : ContentPage
{
}

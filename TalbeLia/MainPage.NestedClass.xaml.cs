/*
 * Nests a sealed class p, reachable only from within MainPage, inside the page, giving it an
 * explicit public parameterless constructor.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics.Text;
using CommunityToolkit.Maui.Views; // For MediaElement

namespace TalbeLia;

public partial class MainPage : ContentPage
{
    private sealed partial class p
    {
        /// <summary>
        /// The constructor body is empty, so creating an instance performs no setup of its own.
        /// </summary>
        public p()
        {
        }
    }
}

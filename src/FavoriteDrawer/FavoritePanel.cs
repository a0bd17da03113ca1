using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HRMS.MenuController;
using HRMS.TableAttributes;
using Xamarin.Forms;

namespace HRMS.FavoriteDrawer
{
    /// <summary>
    /// The favourites drawer of the dashboard: the pages the employee starred (Favorite table), one tile each.
    /// The tiles use the item template the dashboard names in its resources, whose tap opens the page.
    /// </summary>
    public class FavoritePanel : ContentView
    {
        public StackLayout _layout = new StackLayout();
        ListView lstFavorite;

        // Builds the panel: the list of the favourite pages inside _layout
        // (which the dashboard puts into its host each time it appears: it is kept there once).
        public void CreatePanel()
        {
            Layout<Xamarin.Forms.View> host = _layout.Parent as Layout<Xamarin.Forms.View>;
            if (host != null && host.Children.Count(c => c == _layout) > 1)
            {
                int index = host.Children.IndexOf(_layout);
                while (host.Children.Remove(_layout))
                {
                }
                host.Children.Insert(index, _layout);
            }
            lstFavorite = new ListView { StyleId = "lstFavorite", HasUnevenRows = true };
            _layout.Children.Clear();
            _layout.Children.Add(lstFavorite);
        }

        // Takes the tile template templateKey from the page's resources and shows the favourites with it.
        public void BindItemTemplate(string templateKey, Home page)
        {
            if (lstFavorite == null)
            {
                CreatePanel();
            }
            object template;
            if (page.Resources != null && page.Resources.TryGetValue(templateKey, out template))
            {
                lstFavorite.ItemTemplate = template as DataTemplate;
            }
            internalPopulateFav();
        }

        // Reads the employee's favourites, shows them and gives them back (name -> page path).
        public Hashtable internalPopulateFav()
        {
            Hashtable favourites = new Hashtable();
            List<Favorite> listFav = SideMenu.repoFavorite != null ? SideMenu.repoFavorite.GetAllFavAsync(App.MyEmployeeId) : null;
            if (listFav != null)
            {
                foreach (Favorite fav in listFav)
                {
                    favourites[fav.FavoriteName] = fav.FavoritePagePath;
                }
            }
            if (lstFavorite == null)
            {
                CreatePanel();
            }
            lstFavorite.ItemsSource = listFav;
            _layout.IsVisible = favourites.Count > 0;
            if (_layout.Parent == null)
            {
                Content = _layout;
            }
            return favourites;
        }
    }
}

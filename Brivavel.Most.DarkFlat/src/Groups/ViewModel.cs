/*
 * View model of the groups list. It wraps each modification group in an item view model, holds
 * whether the list is enabled, exposes the social media entries and whether their panel is open,
 * and can refresh the active group's new-items count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Brivavel.Most.DarkFlat.Groups.SocialMedia;
using Brivavel.Most.Modification.Model;
using Talritra.Control.ViewModel;

namespace Brivavel.Most.DarkFlat.Groups
{
    public class ViewModel : ImageItems<Modification.Model.Group>
    {
        #region Fields

        private bool isEnabled;

        private bool _socialMediaOpened;

        #endregion

        #region Properties

        /// <summary>
        /// Доступен ли список групп
        /// </summary>
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    // The notification is raised only on a real change; ReadOnlyMaker sets this
                    // value from the modification state and the client's configuration.
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEnabled)));
                }
            }
        }

        #endregion

        /// <summary>
        /// Each group gets its item view model from the group factory.
        /// </summary>
        protected override IImageItem<Modification.Model.Group> Generate(Modification.Model.Group item) => Group.Factory.ViewModel(item);



        /// <summary>
        /// Соц сети Most
        /// </summary>
        public IReadOnlyList<SocialMediaModel> SocialMedia
        {
            get
            {
                // Each read builds a new list with one SocialMediaModel per SocialMediaType value,
                // in the order Enum.GetValues returns, so no instances are shared between reads.
                var values = Enum.GetValues(typeof(SocialMediaType));
                var types = values.Cast<SocialMediaType>();
                return types.Select(type => new SocialMediaModel(type)).ToList();
            }
        }

        /// <summary>
        /// Состояние социальных сетей Most
        /// </summary>
        public bool SocialMediaOpened
        {
            get => _socialMediaOpened;
            set
            {
                if (_socialMediaOpened != value)
                {
                    _socialMediaOpened = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SocialMediaOpened)));
                }
            }
        }


        /// <summary>
        /// Обновляет отображение количества новых элементов активной группы
        /// </summary>
        public void UpdateActiveGroupIsUpdatedState()
        {
            // Does nothing without an active item; otherwise it raises a change of NewItemsCount
            // on that item so its binding refreshes.
            Active?.OnPropertyChanged(nameof(Group.ViewModel.NewItemsCount));
        }
    }
}

/*
 * Keeps the shown application view in a static weak reference, so other code can fetch it without
 * keeping it alive; GetView returns null before SetView runs or after collection.
 */
using System;

namespace Brivavel.Most.DarkFlat
{
    public static class AppContext
    {
        private static WeakReference<View> _viewReference;

        public static void SetView(View view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            _viewReference = new WeakReference<View>(view);
        }

        public static View GetView()
        {
            if (_viewReference == null)
                return null;

            View target;
            _viewReference.TryGetTarget(out target);
            return target;
        }
    }
}

/*
 * One drawer menu entry: its title, icon name and target screen type.
 */
using System;

namespace UnionBudget.Model
{
    public class DrawerMenuItemModel
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}

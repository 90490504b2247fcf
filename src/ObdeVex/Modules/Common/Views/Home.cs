/*
 * The root IParent node: its Parent is always null and its text is "Home".
 */
using ObdeVex.Modules.Common.Controls;

namespace ObdeVex.Modules.Common.Views
{
    public class Home: IParent
    {
        public IParent Parent
        {
            get { return null; }
        }

        public override string ToString()
        {
            return "Home";
        }
    }
}

/*
 * Delegate signatures for callbacks about database views, session views, clicked links and
 * selected patients, all returning void.
 */
using System.Windows.Controls;
using ObdeVex.Modules.Common.Controls;
using Bralera.DataProvider;

namespace ObdeVex.Modules.Common.Views;

public delegate void ViewHandler(DatabaseView view);

public delegate void SessionChangedEventHandler(SessionView sv);

public delegate void LinkClickedDelegate(Control c, IParent item);

public delegate void SelectedPatientHandler(DatabaseView view, IPatient p);

/*
 * Gives the results view binding access to the shared session singleton.
 */
namespace MiningTimer
{
    public class ResultVM : BaseModel
    {
        public SessionModel Session { get; set; }

        public ResultVM()
        {
            Session = SessionModel.Instance;
        }
    }
}

using System;

namespace ValmeRio.ViewModels
{
    /// <summary>
    /// Base of the car park and street segment detail view models. TimeIn and TimeOut are the
    /// parking window the details and prices are asked for.
    /// </summary>
    public abstract class StationDetailViewModel : VallaraViewModel
    {
        public DateTime TimeIn { get; set; }
        public DateTime TimeOut { get; set; }
    }
}

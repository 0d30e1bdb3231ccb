using System.Collections.Generic;
using ValmeRio.Models;

namespace ValmeRio.ViewModels
{
    /// <summary>
    /// The rate table of one zone or car park; Name is the zone or car park it belongs to.
    /// </summary>
    public class RateViewModel : VallaraViewModel
    {
        public string Name { get; private set; }
        public List<RateModel> Rates { get; private set; }

        public RateViewModel(string name, List<RateModel> rates)
        {
            Title = "Rates";
            Name = name;
            Rates = rates;
        }
    }
}

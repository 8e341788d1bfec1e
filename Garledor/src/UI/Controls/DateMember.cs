/*
 * Holds one calendar cell's date and the appointments falling on it.
 */
using System;
using System.Collections.Generic;

namespace Garledor.UI.Controls
{
    class DateMember
    {
        public DateTime DateDisplayed { get; set; }
        public List<Appointment> Appointments { get; set; }
    }
}

/*
 * Creates and updates triggers from entity event arguments and evaluates process triggers by
 * entity guid and surrogate key.
 */
using Prirenor.EntityManager.EntityManager.Listener;
using System;

namespace Prirenor.EntityManager.Services.Triggers
{
    public interface ITriggerManager
    {
        bool CreateTrigger(EntityEventArgs arg);
        bool UpdateTrigger(EntityEventArgs arg);
        bool EvaluateProcessTrigger(Guid guidEntity, long surrogateKeyValue);
    }
}

native DoNothing takes nothing returns nothing

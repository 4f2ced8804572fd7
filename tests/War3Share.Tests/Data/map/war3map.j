function F1 takes nothing returns nothing
    call DoNothing()
endfunction
function F2 takes nothing returns nothing
    call DoNothing()
endfunction
function F3 takes nothing returns nothing
    call DoNothing()
endfunction
function F4 takes nothing returns nothing
    call DoNothing()
endfunction
function F5 takes nothing returns nothing
    call DoNothing()
endfunction
function F6 takes nothing returns nothing
    call DoNothing()
endfunction
function F7 takes nothing returns nothing
    call DoNothing()
endfunction
function F8 takes nothing returns nothing
    call DoNothing()
endfunction
function F9 takes nothing returns nothing
    call DoNothing()
endfunction
function F10 takes nothing returns nothing
    call DoNothing()
endfunction
function F11 takes nothing returns nothing
    call DoNothing()
endfunction
function F12 takes nothing returns nothing
    call DoNothing()
endfunction
function F13 takes nothing returns nothing
    call DoNothing()
endfunction
function F14 takes nothing returns nothing
    call DoNothing()
endfunction
function F15 takes nothing returns nothing
    call DoNothing()
endfunction
function F16 takes nothing returns nothing
    call DoNothing()
endfunction
function F17 takes nothing returns nothing
    call DoNothing()
endfunction
function F18 takes nothing returns nothing
    call DoNothing()
endfunction
function F19 takes nothing returns nothing
    call DoNothing()
endfunction
function F20 takes nothing returns nothing
    call DoNothing()
endfunction
function F21 takes nothing returns nothing
    call DoNothing()
endfunction
function F22 takes nothing returns nothing
    call DoNothing()
endfunction
function F23 takes nothing returns nothing
    call DoNothing()
endfunction
function F24 takes nothing returns nothing
    call DoNothing()
endfunction
function F25 takes nothing returns nothing
    call DoNothing()
endfunction
function F26 takes nothing returns nothing
    call DoNothing()
endfunction
function F27 takes nothing returns nothing
    call DoNothing()
endfunction
function F28 takes nothing returns nothing
    call DoNothing()
endfunction
function F29 takes nothing returns nothing
    call DoNothing()
endfunction
function F30 takes nothing returns nothing
    call DoNothing()
endfunction
function F31 takes nothing returns nothing
    call DoNothing()
endfunction
function F32 takes nothing returns nothing
    call DoNothing()
endfunction
function F33 takes nothing returns nothing
    call DoNothing()
endfunction
function F34 takes nothing returns nothing
    call DoNothing()
endfunction
function F35 takes nothing returns nothing
    call DoNothing()
endfunction
function F36 takes nothing returns nothing
    call DoNothing()
endfunction
function F37 takes nothing returns nothing
    call DoNothing()
endfunction
function F38 takes nothing returns nothing
    call DoNothing()
endfunction
function F39 takes nothing returns nothing
    call DoNothing()
endfunction
function F40 takes nothing returns nothing
    call DoNothing()
endfunction
function F41 takes nothing returns nothing
    call DoNothing()
endfunction
function F42 takes nothing returns nothing
    call DoNothing()
endfunction
function F43 takes nothing returns nothing
    call DoNothing()
endfunction
function F44 takes nothing returns nothing
    call DoNothing()
endfunction
function F45 takes nothing returns nothing
    call DoNothing()
endfunction
function F46 takes nothing returns nothing
    call DoNothing()
endfunction
function F47 takes nothing returns nothing
    call DoNothing()
endfunction
function F48 takes nothing returns nothing
    call DoNothing()
endfunction
function F49 takes nothing returns nothing
    call DoNothing()
endfunction
function F50 takes nothing returns nothing
    call DoNothing()
endfunction
function F51 takes nothing returns nothing
    call DoNothing()
endfunction
function F52 takes nothing returns nothing
    call DoNothing()
endfunction
function F53 takes nothing returns nothing
    call DoNothing()
endfunction
function F54 takes nothing returns nothing
    call DoNothing()
endfunction
